// The jobs that go through the web service: log in, register, balance, gender, save.
using System.Linq;
using Ralvirel;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact talks to the service started by Play on its own free port. Assert.Single checks that
/// only the first seeded member exists.
/// </summary>
public class ServiceTests : Play
{
    /// <summary>
    /// The form is opened first, so the later text lines reach its fields. An empty firstName
    /// leaves that field untouched, so it stays blank.
    /// </summary>
    static void Register(string email, string referrer, string firstName = "New")
    {
        Do("LoginPage OnRegisterButton", "LoginPage/reg_Email text " + email, "LoginPage/reg_Referrer text " + referrer,
            "LoginPage/reg_LastName text Member", "LoginPage/reg_Password text secret");
        if (firstName != "") Do("LoginPage/reg_FirstName text " + firstName);
        Do("LoginPage OnRegister");
    }

    [Fact]
    public void LoggingInOpensTheAvatarCreator()
    {
        // LogIn does not press remember me, so no Session preference is stored.
        LogIn();
        Assert.Equal("AvatarCreatorScene", Scene);
        Assert.Equal(1, Manager.Instance.memberID);
        Assert.NotEmpty(Manager.Instance.sessionID);
        Assert.False(PlayerPrefs.HasKey("Session"));
    }

    [Fact]
    public void AWrongPasswordShowsTheServicesError()
    {
        // The service's own error text is shown as it is sent.
        LogIn("wrong");
        Assert.Equal("LoginScene", Scene);
        Assert.True(Shown("LoginPage/errorMsg"));
        Assert.False(Shown("LoginPage/waitMsg"));
        Assert.Equal("Wrong e-mail or password", Text("LoginPage/errorText"));
    }

    [Fact]
    public void AServiceThatCantBeReachedEndsInTheErrorMessage()
    {
        // Disposing the service before logging in leaves its port unanswered. The request fails
        // and the generic message is shown.
        service.Dispose();
        LogIn();
        Assert.Equal("LoginScene", Scene);
        Assert.Equal("Something went wrong, please try again later", Text("LoginPage/errorText"));
    }

    /// <summary>
    /// The first four emails lack a domain, start with a dot, hold two @ or have no @. The last
    /// case has a valid email but an empty first name.
    /// </summary>
    [Theory]
    [InlineData("new@", "New")]
    [InlineData(".new@example.com", "New")]
    [InlineData("new@mail@example.com", "New")]
    [InlineData("new.example.com", "New")]
    [InlineData("new@example.com", "")]
    public void ABadEmailOrAnEmptyFieldShowsWrongInfo(string email, string firstName)
    {
        Start();
        Register(email, "first@example.com", firstName);
        Assert.True(Shown("LoginPage/wrongInfo"));
        Assert.Single(service.members);
    }

    [Fact]
    public void AnUnknownReferrerIsNotFound()
    {
        Start();
        Register("new@example.com", "nobody@example.com");
        Assert.Equal("Referrer Not Found", Text("LoginPage/errorText"));
        Assert.Equal("LoginScene", Scene);
        Assert.Single(service.members);
    }

    [Fact]
    public void RegisteringOpensTheAvatarCreatorWithTheNewMembersSession()
    {
        // The new member is the second entry in service.members, so its id is 2 and it starts at 0
        // SP.
        Start();
        Register("new@example.com", "first@example.com");
        Assert.Equal("AvatarCreatorScene", Scene);
        Assert.Equal("new@example.com", (string)service.members[1]["email"]);
        Assert.Equal(2, Manager.Instance.memberID);
        Assert.Equal("0 SP", Text("AvatarCreator/socialPointsAmount"));
    }

    [Fact]
    public void TheBalanceIsShownWhenTheAvatarCreatorOpens()
    {
        // The balance is set in the service before logging in, and the avatar creator reads it
        // when it opens.
        First["balance"] = 40;
        LogIn();
        Assert.Equal("40 SP", Text("AvatarCreator/socialPointsAmount"));
        Assert.Equal(40, Manager.Instance.balance);
    }

    [Fact]
    public void AnEndedSessionGetsNoBalanceAndNoModels()
    {
        // The preference holds an encrypted session the service does not know. Start skips the
        // login page, but the balance call returns nothing, so the label is empty.
        PlayerPrefs.SetString("Session", Manager.Encrypt("ended"));
        Start();
        Assert.Equal("", Text("AvatarCreator/socialPointsAmount"));
        Assert.Equal(0, Manager.Instance.balance);

        // The model request fails with that session, so an error shows and the gender choice stays
        // open.
        Do("AvatarCreator SelectGender Male");
        Assert.True(Shown("AvatarCreator/errorMsg"));
        Assert.True(Shown("AvatarCreator/genderSelection"));
    }

    [Fact]
    public void AGendersModelsAreDownloadedOntoTheWheel()
    {
        LogIn();
        Do("AvatarCreator SelectGender Female");
        Assert.False(Shown("AvatarCreator/genderSelection"));
        // The avatars are copied to an array so they can still be checked after going back clears
        // the wheel.
        Transform[] avatars = AvatarWheel.Instance.avatars.ToArray();
        Assert.Equal(2, avatars.Length);
        Assert.All(avatars, a => Assert.Equal(4, a.GetComponent<SpriteRenderer>().sprite.texture.width));
        Assert.False(Shown("AvatarCreator/pleaseWaitMsg"));

        Do("AvatarCreator SetSelectedModel");
        Assert.Contains("/models/f1/", Avatar.body_Url);
        Do("AvatarCreator BackToModelSelection", "AvatarCreator BackToGender");
        Assert.True(Shown("AvatarCreator/genderSelection"));
        Assert.False(Shown("AvatarWheel"));
        // A Unity object converts to false once destroyed, so this checks that each wheel avatar
        // was destroyed.
        Assert.All(avatars, a => Assert.False(a));
    }

    [Fact]
    public void TheSavedAvatarReachesTheService()
    {
        OpenModel("Male");
        Do("AvatarCreator SaveCurrentAvatar");
        Assert.True(Shown("AvatarCreator/avatarsavedMsg"));
        // The service stores exactly the JSON that GetJsonData produces.
        Assert.Equal(Avatar.avatarCurrentData.GetJsonData(), (string)First["avatar"]);

        Do("AvatarCreator AvatarSavedOk");
        Assert.True(Shown("AvatarCreator/genderSelection"));
        Assert.False(Shown("AvatarCreator/avatarsavedMsg"));
    }
}
