// Trying a paid colour, and buying it or going back to the owned one.
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every fact here starts from a new service and cleared preferences made by Play's constructor.
/// Play's Dispose fails the fact if any host log line starts with Exception.
/// </summary>
public class BuyTests : Play
{
    // The second eyes of the male models: a free colour, then one for 15 SP.
    static void TryPaidEyes()
    {
        // OpenModel logs in with the default password and then selects the Male gender and its
        // model, so each caller is already in the avatar creator.
        OpenModel("Male");
        // The face view is opened before its part buttons are clicked. Part 1 is the eyes and
        // colour 1 the paid one, as the URLs asserted in the facts show.
        Do("AvatarCreator SwitchToFaceView", "AvatarCreator/faceSetup/avatarComponents/1 Clicked", "AvatarCreator/faceSetup/colors/1 Clicked");
    }

    [Fact]
    public void APaidColourCanBeTriedAndLeavingItAsksToBuy()
    {
        TryPaidEyes();
        // Trying a colour only changes the preview URL. avatarCurrentData still holds the owned
        // colour 2E8B57, so nothing is bought yet.
        Assert.EndsWith("/eyes/02-9400D3.png", Avatar.eyes_Url);
        Assert.Equal("2E8B57", Avatar.avatarCurrentData.eyes.color);

        // Leaving the face view with an unpaid part pending raises the question and keeps the face
        // setup on screen.
        Do("AvatarCreator SwithToClothingView");
        Assert.True(Shown("AvatarCreator/wouldYouLikeToBuyMsg"));
        Assert.True(Shown("AvatarCreator/faceSetup"));
        // Cancelling the question and then asking for the buy message brings up the price dialog.
        Do("AvatarCreator CancelWouldLikeToBuy", "AvatarCreator ShowBuyMessage");
        Assert.Equal("Do you want to buy this item for 15 SP", Text("AvatarCreator/buyMessageText"));
        Do("AvatarCreator CancelBuy");
        Assert.False(Shown("AvatarCreator/buyMessage"));
        // Cancelling the purchase keeps the tried colour in the preview.
        Assert.EndsWith("/eyes/02-9400D3.png", Avatar.eyes_Url);
    }

    [Fact]
    public void BuyingOwnsThePartAndLowersTheBalance()
    {
        // The price is 15, so a balance of 20 ends at 5, which is checked in the label and in the
        // service's member record.
        First["balance"] = 20;
        TryPaidEyes();
        Do("AvatarCreator SwithToClothingView", "AvatarCreator ShowBuyMessage", "AvatarCreator Buy");
        Assert.Equal("5 SP", Text("AvatarCreator/socialPointsAmount"));
        Assert.Equal(5, (int)First["balance"]);
        Assert.Equal("9400D3", Avatar.lastOwnedStorage.color);
        Assert.Equal("9400D3", Avatar.avatarCurrentData.eyes.color);
        Assert.EndsWith("/eyes/02-9400D3.png", Avatar.eyes_Url);
        Assert.True(Shown("AvatarCreator/faceSetup/colors/1/ownedCheckMark"));
        Assert.False(Shown("AvatarCreator/pleaseWaitMsg"));
        // Once the part is owned, leaving the face view goes straight to clothing without asking.
        Do("AvatarCreator SwithToClothingView");
        Assert.True(Shown("AvatarCreator/clothingSetup"));

        // Reopening the model rebuilds the colour buttons, so the owned mark comes from the
        // service's data.
        Do("AvatarCreator BackToModelSelection", "AvatarCreator SetSelectedModel", "AvatarCreator SwitchToFaceView",
            "AvatarCreator/faceSetup/avatarComponents/1 Clicked");
        ColorButton bought = Get<ColorButton>("AvatarCreator/faceSetup/colors/1");
        Assert.Equal("9400D3", bought.color);
        Assert.True(bought.owned);
    }

    [Fact]
    public void NotEnoughBalanceLeavesTheAvatarCreatorUsable()
    {
        TryPaidEyes();
        Do("AvatarCreator SwithToClothingView", "AvatarCreator ShowBuyMessage", "AvatarCreator Buy");
        Assert.True(Shown("AvatarCreator/notEnoughBalance"));
        Assert.False(Shown("AvatarCreator/pleaseWaitMsg"));
        Assert.True(Get<Button>("AvatarCreator/controlButtons").interactable);

        // After the notice, clicking colour 0 returns to the owned colour, and no SP are taken.
        Do("AvatarCreator NotEnoughBalanceOkay", "AvatarCreator/faceSetup/colors/0 Clicked");
        Assert.EndsWith("/eyes/02-2E8B57.png", Avatar.eyes_Url);
        Assert.Equal(0, (int)First["balance"]);
    }

    [Fact]
    public void AgreeingInTheFaceViewGoesBackToTheOwnedPart()
    {
        TryPaidEyes();
        // Agreeing while still in the face view drops the tried colour and restores the owned eyes
        // URL.
        Do("AvatarCreator SwithToClothingView", "AvatarCreator AgreeToWouldLikeToBuyMsg");
        Assert.EndsWith("/eyes/02-2E8B57.png", Avatar.eyes_Url);
        Assert.False(Shown("AvatarCreator/wouldYouLikeToBuyMsg"));

        // With nothing pending, the second attempt to leave reaches clothing.
        Do("AvatarCreator SwithToClothingView");
        Assert.True(Shown("AvatarCreator/clothingSetup"));
        Assert.False(Shown("AvatarCreator/wouldYouLikeToBuyMsg"));
    }

    [Fact]
    public void AgreeingAfterAnotherPartTypeWasAskedForLoadsThatType()
    {
        TryPaidEyes();
        // A request for another part type while a tried colour is pending is held back. The part
        // list still shows eyes.
        Do("AvatarCreator/faceSetup LoadTypeComponents hair");
        Assert.True(Shown("AvatarCreator/wouldYouLikeToBuyMsg"));
        Assert.Equal(AvatarComponentType.eyes, Get<ComponentButton>("AvatarCreator/faceSetup/avatarComponents/0").type);

        // Agreeing reverts the eyes first and then loads the held hair request.
        Do("AvatarCreator AgreeToWouldLikeToBuyMsg");
        Assert.Equal(AvatarComponentType.hair, Get<ComponentButton>("AvatarCreator/faceSetup/avatarComponents/0").type);
        Assert.EndsWith("/eyes/02-2E8B57.png", Avatar.eyes_Url);
    }
}
