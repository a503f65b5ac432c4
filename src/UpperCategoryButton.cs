using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

//상위카테고리 버튼에 붙음(가상)
public class UpperCategoryButton : MonoBehaviour {
	private UpperCategoryButton upperCategory;	//이 버튼의 상위카테고리버튼
	private CategoryButtonManager productCategoryManager; //CategoryButtonManager, 하위 버튼 생성, 생성했던 버튼 제거 등의 역할
	private CATEGORY_LEVEL categoryInfo;		//이 버튼의 카테고리 정보(서버에서 받아옴)
	private List<Button> childrenButton = new List<Button>();//하위 카테고리 버튼들 저장할 리스트
	private bool isSuperUpper = false;			//가장 상위인지?(Group, 최대 10개)
	private bool isOpen = false;				//펼친상태?
	private int buttonHeight = 50;

	public Sprite plus, minus;
	private Image pm;

	void Start(){
		Image[] images = GetComponentsInChildren<Image> (true);
		// GetComponentsInChildren includes this object's own Image first, so index 1 is the first
		// child Image, used as the plus/minus icon.
		pm = images[1];
		pm.gameObject.SetActive(true);
		pm.sprite = plus;	//폴더가 닫혀 있으니 켜준다.
	}

	//버튼 클릭하면 호출됨
	public void OnClick()
	{
		OpenCloseToggle (!IsOpen);
	}
	/*
	 * true일 경우
	 * 현재 버튼의
	 * 1. minus 가 보이게 바꾸고
	 * 2. 현재 버튼의 하위 버튼들을 다 켜고
	 * 3. 현재 버튼의 하위 버튼이 열린 상태이면 그 버튼을 재귀적으로 닫고
	 * 5. 스크롤뷰 높이 갱신
	 * */
	private void OpenCloseToggle(bool open){
		if (open) {
			pm.sprite = minus;						//1
		} else {
			pm.sprite = plus;
		}
		// When closing, open descendants are closed first so their own height change is subtracted
		// before this level's.
		foreach (var childButton in childrenButton) {	//2
			childButton.gameObject.SetActive(open);
			UpperCategoryButton ub = childButton.GetComponent<UpperCategoryButton>();
			if(ub != null && open == false && ub.IsOpen == true)
				ub.Close();								//3
		} 
		int sign = (open) ? 1 : -1;
		// The height delta counts only direct children; opened descendants add their own share in
		// their own toggle.
		ProductCategoryManager.ChangePanelHeight(sign * childrenButton.Count * buttonHeight);
		
		IsOpen = open;
	}

	public void Open(){
		OpenCloseToggle (true);
	}
	
	public void Close(){
		OpenCloseToggle (false);
	}
	public List<Button> ChildrenButton {
		get {
			return childrenButton;
		}
		set {
			childrenButton = value;
		}
	}
	public CATEGORY_LEVEL CategoryInfo {
		get {
			return categoryInfo;
		}
		set {
			categoryInfo = value;
		}
	}
	public bool IsSuperUpper {
		get {
			return isSuperUpper;
		}
		set {
			isSuperUpper = value;
		}
	}
	public CategoryButtonManager ProductCategoryManager {
		private get {
			return productCategoryManager;
		}
		set {
			productCategoryManager = value;
			// A null manager keeps the default height of 50.
			if(productCategoryManager)
				buttonHeight = productCategoryManager.ButtonHeight;
		}
	}
	/// <summary>
	/// Only OpenCloseToggle sets this, so the icon, child visibility and panel height stay in step
	/// with it.
	/// </summary>
	public bool IsOpen {
		get {
			return isOpen;
		}
		private set {
			isOpen = value;
		}
	}
	public UpperCategoryButton UpperCategory {
		get {
			return upperCategory;
		}
		set {
			upperCategory = value;
		}
	}
}
