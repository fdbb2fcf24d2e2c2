// The wheel, the model, and the skin, face, clothing and preview views.
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game with action strings made of an object path, a method and sometimes an
/// argument, then asserts on the static Avatar state, the wheel and which objects are shown.
/// </summary>
public class AvatarTests : Play
{
    [Fact]
    public void TheWheelTurnsToTheModelInFrontAndSelectsIt()
    {
        LogIn();
        Do("AvatarCreator SelectGender Female", "AvatarWheel RotateLeft");
        // Precision 1 rounds both sides to one decimal place, so 179.96 passes. Because
        // eulerAngles runs from 0 to 360, a turn ending just below 0 would read near 360 and fail.
        Assert.Equal(180f, AvatarWheel.Instance.transform.rotation.eulerAngles.y, 1);
        Do("AvatarWheel RotateLeft");
        // A second left turn, 180 plus 180, brings the first model, index 0, back in front.
        Assert.Equal(0, AvatarWheel.Instance.currentAvatarIndex);
        Assert.Equal(0f, AvatarWheel.Instance.transform.rotation.eulerAngles.y, 1);
        // A right turn returns to index 1, the model put on next, whose files lie under
        // /models/f2/.
        Do("AvatarWheel RotateRight");
        Assert.Equal(1, AvatarWheel.Instance.currentAvatarIndex);

        Do("AvatarCreator SetSelectedModel");
        Assert.Contains("/models/f2/", Avatar.body_Url);
        Do("AvatarCreator BackToModelSelection");
        Assert.True(Shown("AvatarWheel"));
        Assert.True(Shown("AvatarCreator/avatarWheelUI"));
        Assert.False(Shown("SkinSetup"));
        Assert.False(Shown("AvatarCurrentModel/modelParent"));

        // The model in front is the one put on again; a new wheel turns at the first press.
        Do("AvatarCreator SetSelectedModel");
        Assert.Contains("/models/f2/", Avatar.body_Url);
        Do("AvatarCreator BackToModelSelection", "AvatarCreator BackToGender", "AvatarCreator SelectGender Male", "AvatarWheel RotateLeft");
        Assert.Equal(180f, AvatarWheel.Instance.transform.rotation.eulerAngles.y, 1);
    }

    [Fact]
    public void AModelPutsOnItsFreeDefaultsAndDropsBadEntries()
    {
        OpenModel("Male");
        // The opened male model wears the first body colour, F1C27D, and a nose in the same
        // colour, and an empty beard URL means no beard is worn.
        Assert.Equal("F1C27D", Avatar.avatarCurrentData.body);
        Assert.EndsWith("/models/m1/nose/01-F1C27D.png", Avatar.nose_Url);
        Assert.EndsWith("/models/m1/top/01-FFFFFF.png", Avatar.top_Url);
        Assert.Equal("", Avatar.beard_Url);
        Assert.True(Shown("SkinSetup"));
        Assert.False(Shown("AvatarCreator/pleaseWaitMsg"));

        Do("AvatarCreator SwitchToFaceView", "AvatarCreator/faceSetup LoadTypeComponents hair");
        Assert.Equal(2, Count("AvatarCreator/faceSetup/avatarComponents"));
    }

    [Fact]
    public void HighQualityModelsUseTheHQData()
    {
        LogIn();
        // The flag is set before the model is chosen because the service answers setmodel with
        // both data and dataHQ, so the game picks between them on its side.
        Manager.Instance.highQualityModels = true;
        Do("AvatarCreator SelectGender Male", "AvatarCreator SetSelectedModel");
        Assert.EndsWith("/models/m1/hq/body/F1C27D.png", Avatar.body_Url);
        Assert.EndsWith("/models/m1/hq/eyes/01-3B5BA5.png", Avatar.eyes_Url);
        Assert.False(Get<Button>("AvatarCreator/faceSetup/beard").interactable);
    }

    [Fact]
    public void TheSkinViewListsTheBodyColoursAndDressesBodyAndNoseInTheChosenOne()
    {
        OpenModel("Male");
        Assert.Equal(new[] { "F1C27D", "C68642", "8D5524" }, Enumerable.Range(0, Count("SkinSetup/colors")).Select(i => Get<ColorButton>("SkinSetup/colors/" + i).color));
        Assert.True(Shown("SkinSetup/colors/0/arrow"));

        // The third colour must recolour the body and the nose, both in their URLs and in the
        // nose's saved colour, and move the arrow from button 0 to 2.
        Do("SkinSetup/colors/2 Clicked");
        Assert.Equal("8D5524", Avatar.avatarCurrentData.body);
        Assert.EndsWith("/body/8D5524.png", Avatar.body_Url);
        Assert.EndsWith("/nose/01-8D5524.png", Avatar.nose_Url);
        Assert.Equal("8D5524", Avatar.avatarCurrentData.nose.color);
        Assert.True(Shown("SkinSetup/colors/2/arrow"));
        Assert.False(Shown("SkinSetup/colors/0/arrow"));
    }

    [Fact]
    public void TheFaceViewListsPartsAndATogglesSecondClickTakesAnOptionalPartOff()
    {
        OpenModel("Male");
        // Colour 1 is chosen here so that the return to the skin view at the end can check that
        // its arrow is still on button 1.
        Do("SkinSetup/colors/1 Clicked", "AvatarCreator SwitchToFaceView");
        Assert.True(Shown("AvatarCreator/faceSetup"));
        Assert.False(Shown("SkinSetup"));
        Assert.Equal(new[] { "01", "02" }, Enumerable.Range(0, 2).Select(i => Get<ComponentButton>("AvatarCreator/faceSetup/avatarComponents/" + i).id));
        Assert.Equal(2, Count("AvatarCreator/faceSetup/colors"));

        // A part button taken again from the pool is marked only when its part is worn.
        Do("AvatarCreator/faceSetup/avatarComponents/1 Clicked", "AvatarCreator/faceSetup LoadTypeComponents nose");
        Assert.Equal(new[] { "selectedSprite", "unslecetedSprite" },
            Enumerable.Range(0, 2).Select(i => Get<ComponentButton>("AvatarCreator/faceSetup/avatarComponents/" + i).selectionImage.sprite.name));

        // With no beard worn, loading beard puts on 01 in 2B1B0E and shows the remove mark, and
        // loading it again while it is worn takes it off.
        Do("AvatarCreator/faceSetup LoadTypeComponents beard");
        Assert.EndsWith("/beard/01-2B1B0E.png", Avatar.beard_Url);
        Assert.True(Shown("AvatarCreator/faceSetup/beard/removeImage"));
        Do("AvatarCreator/faceSetup LoadTypeComponents beard");
        Assert.False(Shown("AvatarCurrentModel/modelParent/beard"));
        Assert.Equal("", Avatar.avatarCurrentData.beard.id);

        Do("AvatarCreator BackToSkinView");
        Assert.False(Shown("AvatarCreator/faceSetup"));
        Assert.Equal(3, Count("SkinSetup/colors"));
        Assert.True(Shown("SkinSetup/colors/1/arrow"));
    }

    [Fact]
    public void IconsStillOnTheirWayDoNotLandOnButtonsReusedForAnotherType()
    {
        OpenModel("Male");
        Do("AvatarCreator SwitchToFaceView");

        // The hair's icons come from a host that answers half a second late, with 8x8 pictures.
        using var late = new HttpListener();
        // The using declaration closes this listener at the end of the test, which stops its
        // answering loop.
        late.Prefixes.Add("http://127.0.0.1:" + FreePort() + "/");
        late.Start();
        byte[] picture = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAYAAADED76LAAAADUlEQVR42mNgGAUgAAABCAABXbcZDQAAAABJRU5ErkJggg==");
        _ = Task.Run(async () =>
        {
            while (late.IsListening)
            {
                HttpListenerContext answer = await late.GetContextAsync();
                // Each answer waits on its own continuation, so the loop keeps taking the other
                // icon requests.
                _ = Task.Delay(500).ContinueWith(_ => { answer.Response.OutputStream.Write(picture); answer.Response.Close(); });
            }
        });
        // The private avatarJson field is read by reflection so that the current model's base URL
        // can be swapped for the late host's.
        var json = (AvatarCreator.AvatarJson)typeof(AvatarCreator).GetField("avatarJson", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AvatarCreator.Instance);
        AvatarCreator.AvatarModel model = json.model;
        string url = model.url;
        model.url = late.Prefixes.First();
        Program.Act("AvatarCreator/faceSetup LoadTypeComponents hair");
        // The URL is put back at once, so only the hair list asks the late host and the eyes list
        // asked for next uses the original address.
        model.url = url;
        Do("AvatarCreator/faceSetup LoadTypeComponents eyes");

        // Both reused buttons must keep 4-pixel-wide eyes icons, and a late 8x8 hair icon landing
        // on either would make this 8.
        Assert.All(Enumerable.Range(0, 2), i => Assert.Equal(4, Get<ComponentButton>("AvatarCreator/faceSetup/avatarComponents/" + i).image.sprite.texture.width));
    }

    [Fact]
    public void ADressTakesThePlaceOfTopAndBottomAndATopGivesThemBack()
    {
        OpenModel("Female");
        Do("AvatarCreator SwithToClothingView");
        Assert.True(Shown("AvatarCreator/clothingSetup"));
        string top = Avatar.top_Url, bottom = Avatar.bottom_Url;

        // A dress empties top and bottom, and loading top afterwards must restore the very URLs
        // saved before and empty the dress.
        Do("AvatarCreator/clothingSetup LoadTypeComponents dresses");
        Assert.EndsWith("/dresses/01-E91E63.png", Avatar.dresses_Url);
        Assert.Equal("", Avatar.top_Url);
        Assert.Equal("", Avatar.bottom_Url);

        Do("AvatarCreator/clothingSetup LoadTypeComponents top");
        Assert.Equal(top, Avatar.top_Url);
        Assert.Equal(bottom, Avatar.bottom_Url);
        Assert.Equal("", Avatar.dresses_Url);
    }

    [Fact]
    public void ABottomWithOverInItsFileIsWornOverTheTop()
    {
        OpenModel("Male");
        Do("AvatarCreator SwithToClothingView", "AvatarCreator/clothingSetup LoadTypeComponents bottom", "AvatarCreator/clothingSetup/avatarComponents/1 Clicked");
        Assert.True(Shown("AvatarCurrentModel/modelParent/bottomOver"));
        Assert.False(Shown("AvatarCurrentModel/modelParent/bottom"));
    }

    [Fact]
    public void ThePreviewShowsFullBodyAndFaceThenGoesBackToClothing()
    {
        OpenModel("Male");
        Do("AvatarCreator SwithToClothingView", "AvatarCreator SwitchToPreview");
        Assert.True(Shown("AvatarCreator/preview"));
        Assert.False(Shown("AvatarCreator/clothingSetup"));
        ViewVectors views = Manager.Instance.male;
        RectTransform face = Avatar.modelParentFace;
        Assert.Equal(views.fullPreviewMin, Avatar.modelParent.offsetMin);
        Assert.Equal(views.facePreviewMax, face.offsetMax);
        Assert.Same(Find("AvatarCreator/previewMask").transform, face.transform.parent);
        Assert.True(face.transform.GetChild(0).gameObject.activeSelf);

        Do("AvatarCreator BackToClothing");
        // face keeps the old reference, and Object's bool conversion is false once it is
        // destroyed, so leaving the preview must destroy the face copy.
        Assert.False(face);
        Assert.True(Shown("AvatarCreator/clothingSetup"));
        Assert.Equal(views.clothingMax, Avatar.modelParent.offsetMax);
    }
}
