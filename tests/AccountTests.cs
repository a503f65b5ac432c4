using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class AccountTests : AppTest
{
	DataManager Data { get { return DataManager.Instance(); } }

	/// <summary>
	/// Dismisses the message box. Tests put it after a dump so the box's text is captured before
	/// the box closes.
	/// </summary>
	const string Ok = "click MessageBox/messageBoxObject/okButton";

	/// <summary>
	/// Logs in from Title and returns the dumped message box. The box is left open, so callers that
	/// go on must run Ok first.
	/// </summary>
	string Login(string id, string pw)
	{
		return Run("scene Title", "wait", "click MainBar/LOGIN", "type UserID " + id, "type Password " + pw, "click Login/Login", "wait", "dump MessageBox");
	}

	[Fact]
	public void LoadingWithSavedServerAndUserLogsInQuietlyThenOpensTitle()
	{
		// The server's /server endpoint looks this code up among the catalogue's servers and
		// answers with its name, which the test expects as BaseServerName.
		PlayerPrefs.SetString("serverCode", "demo");
		PlayerPrefs.SetString("userid", "test");
		PlayerPrefs.SetString("passwd", "test1234");
		string shown = Run("scene Loading", "wait", "wait", "dump");
		Assert.Equal("데모", Data.BaseServerName);
		Assert.True(Data.SessionCookieIsSet);
		Assert.DoesNotContain("message:", shown);
		Assert.Contains("Title\n", Run("frames 150", "dump").Replace("\r", ""));
	}

	[Fact]
	public void LoadingWithoutServerCodeLogsInWithSavedUser()
	{
		PlayerPrefs.SetString("userid", "admin");
		PlayerPrefs.SetString("passwd", "admin1234");
		Run("scene Loading", "wait");
		Assert.Equal("관리자", Data.UserAuth);
	}

	[Fact]
	public void ChooseServerSetsServerSavesCodeAndGoesBack()
	{
		string shown = Run("scene Login", "click Login/ChooseServer", "type serverCode test", "click ChooseServer/ChooseServer", "wait", "frames 60", "dump");
		Assert.Contains("message: \"테스트서버 접속 성공!\"", shown);
		Assert.Contains("접속중인 서버 : 테스트", shown);
		Assert.Equal("test", Data.CurrentServerCode);
		Run(Ok);
		Assert.Equal("test", PlayerPrefs.GetString("serverCode"));
		Assert.Equal("Login", GameObject.FindGameObjectWithTag("Canvas").name);
	}

	[Fact]
	public void ChooseServerIgnoresEmptyRefusesUnknownAndDefaultReturnsToMain()
	{
		// An empty code produces no message at all. The unknown code gets the server's
		// NoSuchServer reply, which the app shows as a failure.
		Assert.DoesNotContain("message:", Run("scene ChooseServer", "type serverCode \"\"", "click ChooseServer/ChooseServer", "wait", "dump"));
		Assert.Contains("message: \"서버 접속 실패!", Run("type serverCode nope", "click ChooseServer/ChooseServer", "wait", "dump"));
		// BaseURL is pointed elsewhere first, so the test can see the default-server button put
		// MainURL back.
		DataManager.BaseURL = "http://other";
		Assert.Contains("기본 서버 접속 성공!", Run("click ChooseServer/ChooseDefaultServer", "dump"));
		Assert.Equal(DataManager.MainURL, DataManager.BaseURL);
		Assert.Equal("기본서버", Data.BaseServerName);
	}

	[Fact]
	public void JoinRegistersThenLoginGoesBackThreeScenes()
	{
		string shown = Run("scene Title", "wait", "click MainBar/LOGIN", "click Login/Join", "type UserID kim", "type Password pw1", "type PasswordCheck pw1",
			"type Nickname 김", "type Email kim@example.com", "click Join/Join", "wait", "dump MessageBox", Ok);
		Assert.Contains("회원님의 사용자 아이디는 kim 입니다.", shown);
		Assert.Equal("Login", GameObject.FindGameObjectWithTag("Canvas").name);
		Run("type UserID kim", "type Password pw1", "click Login/Login", "wait", Ok);
		Assert.Equal("Title", GameObject.FindGameObjectWithTag("Canvas").name);
	}

	[Fact]
	public void LoginAfterLeavingJoinByBackGoesBackOnce()
	{
		Run("scene Title", "wait", "click MainBar/LOGIN", "click Login/Join", "click Join/Back");
		string shown = Run("type UserID test", "type Password test1234", "click Login/Login", "wait", Ok);
		Assert.DoesNotContain("error:", shown);
		Assert.Equal("Title", GameObject.FindGameObjectWithTag("Canvas").name);
	}

	[Fact]
	public void JoinRefusedThenSentHandlesItsReplyOnce()
	{
		string shown = Run("scene Join", "click Join/Join", "type UserID test", "type Password p", "type PasswordCheck p",
			"type Nickname n", "type Email a@b.kr", "click Join/Join", "wait");
		// The first click, with every field empty, is refused by the app. The second click sends a
		// request with the taken name "test", so exactly one request line with that code may
		// appear.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(shown, "OnHttpRequest : 8282"));
	}

	[Theory]
	[InlineData("", "p", "p", "n", "a@b.kr", "사용자 아이디를 입력해 주세요.")]
	[InlineData("u", "", "", "n", "a@b.kr", "비밀번호를 입력해 주세요.")]
	[InlineData("u", "p", "q", "n", "a@b.kr", "일치하지 않습니다.")]
	[InlineData("u", "p", "p", "", "a@b.kr", "사용자 이름을 입력해 주세요.")]
	[InlineData("u", "p", "p", "n", "", "이메일 주소를 입력해 주세요.")]
	[InlineData("u", "p", "p", "n", "a@b", "유효한 이메일 주소를")]
	[InlineData("test", "p", "p", "n", "a@b.kr", "이미 사용중인 사용자 아이디 입니다.")]
	public void JoinRefusesEachBadFieldAndATakenName(string id, string pw, string check, string name, string mail, string message)
	{
		string shown = Run("scene Join", "type UserID \"" + id + "\"", "type Password \"" + pw + "\"", "type PasswordCheck \"" + check + "\"",
			"type Nickname \"" + name + "\"", "type Email \"" + mail + "\"", "click Join/Join", "wait", "dump MessageBox");
		Assert.Contains(message, shown);
		// Only the taken name passes the app's own field checks and reaches the server, whose user
		// create answers NameAlreadyExists. Every other case is refused without a request.
		Assert.Equal(id == "test", shown.Contains("OnHttpRequest"));
	}

	[Fact]
	public void LoginKeepsSessionAndUserThenLoginOpensUserPage()
	{
		Assert.Contains("정상적으로 로그인 되었습니다.", Login("test", "test1234"));
		Assert.StartsWith("sessionid=", Data.SessionCookie["Cookie"]);
		Assert.Equal("test", Data.UserID);
		Assert.Equal("일반회원", Data.UserAuth);
		Assert.Equal("test1234", PlayerPrefs.GetString("passwd"));
		Run(Ok);
		Assert.Equal("Title", GameObject.FindGameObjectWithTag("Canvas").name);
		Assert.Contains("test 님 환영합니다.", Run("click MainBar/LOGIN", "dump UserPage/UserID"));
	}

	[Theory]
	[InlineData("\"\"", "사용자 아이디와 비밀번호를 입력해 주세요.")]
	[InlineData("wrong", "사용자 아이디와 비밀번호가 일치하지 않습니다.")]
	public void LoginRefusesEmptyAndWrongPassword(string pw, string message)
	{
		// An empty password is paired with an empty id, and the wrong one with the real user test.
		// Neither case may leave a session cookie.
		Assert.Contains(message, Login(pw == "wrong" ? "test" : "\"\"", pw));
		Assert.False(Data.SessionCookieIsSet);
	}

	[Fact]
	public void TabMovesAlongFieldsAndReturnOnSecondLogsIn()
	{
		Run("scene Login", "type UserID test", "type Password test1234", "key Tab");
		Assert.Equal("Password", EventSystem.current.currentSelectedGameObject.name);
		Run("key LeftShift+Tab");
		Assert.Equal("UserID", EventSystem.current.currentSelectedGameObject.name);
		// Return while the id field is selected does not log in. Only after Tab moves the
		// selection to Password does Return send the login.
		Run("key Return", "wait");
		Assert.False(Data.SessionCookieIsSet);
		Run("key Tab", "key Return", "wait");
		Assert.True(Data.SessionCookieIsSet);
	}

	[Fact]
	public void LogoutClearsUserAndOpensLoginOrSaysItFailed()
	{
		Login("admin", "admin1234");
		string page = Run(Ok, "wait", "click MainBar/LOGIN", "dump UserPage");
		Assert.Contains("접속중인 서버 : 기본서버", page);
		Assert.Contains("\"관리자\"", page);
		string cookie = Data.SessionCookie["Cookie"];
		// The server never issued this session id, so /logout's Remove fails and it answers
		// NotLoggedIn. The real cookie is then restored for a logout that succeeds.
		Data.SessionCookie["Cookie"] = "sessionid=gone";
		Assert.Contains("로그아웃 실패.", Run("click UserPage/Logout", "wait", "dump MessageBox"));
		Data.SessionCookie["Cookie"] = cookie;
		Assert.Contains("정상적으로 로그아웃 되었습니다.", Run("click UserPage/Logout", "wait", "dump MessageBox", Ok));
		Assert.Equal("Login", GameObject.FindGameObjectWithTag("Canvas").name);
		Assert.False(Data.SessionCookieIsSet);
		// Concatenating the two checks that both the in-memory user id and the saved one are
		// empty.
		Assert.Equal("", Data.UserID + PlayerPrefs.GetString("userid"));
	}
}
