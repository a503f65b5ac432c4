using UnityEngine;

//말단카테고리 버튼에 붙음 (클릭하면 서버에서 제품/원단 목록을 받아옴)
public class TerminalCategoryButton : MonoBehaviour
{
	private CATEGORY_LEVEL categoryInfo;					//이 버튼의 카테고리 정보(서버에서 받아옴)
	private CategoryButtonManager categoryManager;			//이 버튼을 만든 매니저 (제목 표시, 레이어 전환)
	private CategoryButtonManager anotherCategoryManager;	//반대편 패널의 매니저
	private UpperCategoryButton upperCategory;				//이 버튼의 상위카테고리버튼 (최상위면 null)
	private int id = -1;

	/// <summary>
	/// Shows the leaf's name and asks for its items: the product pictures for a product manager,
	/// the fabric pictures for a fabric manager. In layer-matching mode a leaf is one layer of the
	/// set above it; a click from the list switches the set (when it changed) and the layer, while
	/// a click from the layer's own button (fromLayerButton) only lists the products, because the
	/// layer button switches the layer itself.
	/// </summary>
	public void OnClick(bool fromLayerButton)
	{
		CategoryManager.LoadCategory(Name);

		if (CategoryManager.IsLayerMatchingMode && !fromLayerButton)
		{
			// The layers are rebuilt only when the clicked leaf belongs to another set.
			if (UpperCategory != null && CategoryManager.RecentUpperCategory != UpperCategory)
			{
				CategoryManager.ChangeUpperCategory(UpperCategory);
			}

			CategoryManager.ChangeLayer(CategoryInfo);

			foreach (Layer layer in CategoryManager.Layers)
			{
				if (layer.name == Name)
				{
					layer.relatedCategoryButton = this;
				}
			}
		}

		if (CategoryManager.kindOfCategory == CategoryButtonManager.KindOfCategory.PRODUCT)
		{
			DataManager.Instance().RequestProductPictureList(CategoryInfo.id);
		}
		else
		{
			DataManager.Instance().RequestFabricPictureList(CategoryInfo.id, 3);
		}
	}

	public CATEGORY_LEVEL CategoryInfo
	{
		get
		{
			return categoryInfo;
		}
		set
		{
			categoryInfo = value;
		}
	}

	public CategoryButtonManager CategoryManager
	{
		get
		{
			return categoryManager;
		}
		set
		{
			categoryManager = value;
		}
	}

	public CategoryButtonManager AnotherCategoryManager
	{
		get
		{
			return anotherCategoryManager;
		}
		set
		{
			anotherCategoryManager = value;
		}
	}

	public UpperCategoryButton UpperCategory
	{
		get
		{
			return upperCategory;
		}
		set
		{
			upperCategory = value;
		}
	}

	public int Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public string Name
	{
		get
		{
			return (categoryInfo != null) ? categoryInfo.categoryName : name;
		}
	}
}
