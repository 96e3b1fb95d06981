/*
 * Checks the custom-picture screen from opening to a ready picture. Each test opens the scene,
 * answers the gallery picker with a file that Picture writes, then plays frames so the screen's
 * waiting work can finish. The assertions read the preview sprite, the start and rotate buttons,
 * the loading panel's text and visibility, and the JPEG saved as last_custom_image.jpg. Pick runs
 * no frame, so whatever is asserted straight after it happens inside the picker's answer; whatever
 * follows Frames or Seconds happens in later frames.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Opening the screen and preparing its picture.
/// </summary>
public class PictureTests : SceneTest
{
    [Fact]
    public void OpeningShowsTheTranslatedScreenWithBannerAndMusic()
    {
        this.Open();

        Assert.Equal("Custom images", this.Text("CommonHeader/Title"));
        Assert.Equal("Start Game", this.Text("SELECTED/btn_start/Text"));
        Assert.Equal("Easy (3x3)", this.Text("SELECTED/LevelComboBox/ComboBoxLevel/InputField/Text"));
        Assert.Equal("Loading...", this.Text("LoadingPanel/Panel/Header/Text"));
        Assert.False(this.scene.Shown("LoadingPanel"));
        Assert.False(this.scene.Shown("SettingsPanel"));
        Assert.True(GameObject.Find("MusicAudio").GetComponent<AudioSource>().isPlaying);
        Assert.True(AdmobManager.Instance.BannerView.Shown);
        // With no picture yet, the game cannot start and the rotate button is hidden.
        Assert.False(this.CanStart);
        Assert.False(this.scene.Shown("SELECTED/btn_rotate"));
    }

    [Fact]
    public void PickedPhotoIsScaledCroppedFromTheCentreSavedAndShown()
    {
        this.Open();
        // Three upright bands; scaled to 1280x1024, the centre cut keeps columns 128 to 1151.
        this.Pick(this.Picture(1500, 1200, (x, y) => x < 500 ? Red : x < 1000 ? Green : Blue));
        Assert.Equal("Loading selected image...", this.Text("LoadingPanel/Panel/Content/txt_loading_text"));
        Frames();

        // In the file, the bands end at x 500 and 1000. Scaled by 1024/1200 they end near 427 and
        // 853, and after the cut of 128 near 299 and 725. So column 0 is red, 320 and 700 are
        // green and 1023 is blue.
        Texture2D shown = this.Preview.texture;
        Assert.Equal(1024, shown.width);
        Assert.Equal(1024, shown.height);
        AssertColour(Red, shown, 0, 512);
        AssertColour(Green, shown, 320, 512);
        AssertColour(Green, shown, 700, 512);
        AssertColour(Blue, shown, 1023, 512);
        AssertColour(Green, Load(this.LastPicture), 512, 512);
        Assert.True(this.CanStart);
        Assert.True(this.scene.Shown("SELECTED/btn_rotate"));
        Assert.False(this.scene.Shown("LoadingPanel"));
    }

    [Fact]
    public void NextVisitReloadsTheSavedPicture()
    {
        this.Open();
        this.Pick(this.RedCornerPicture());
        Frames();

        this.Open();

        // The red top-left quarter of the file lies at high y here, because rows are counted from
        // the bottom.
        AssertColour(Red, this.Preview.texture, 10, 1013);
        AssertColour(Blue, this.Preview.texture, 1013, 10);
        Assert.True(this.CanStart);
        Assert.True(this.scene.Shown("SELECTED/btn_rotate"));
        Assert.False(this.scene.Shown("LoadingPanel"));
    }

    [Fact]
    public void SmallPictureShowsTheSizeErrorThenThePlaceholderOrTheSavedPicture()
    {
        this.Open();
        string small = this.Picture(1200, 800, (x, y) => Green);
        this.Pick(small);
        // After one second the size error is still shown, since 800 rows is under 1024. Frames
        // then runs the wait out, after which the placeholder is back and no file is saved.
        Seconds(1);

        Assert.Equal("The image must be bigger than 1024x1024...", this.Text("LoadingPanel/Panel/Content/txt_loading_text"));
        Assert.True(this.scene.Shown("LoadingPanel"));
        Frames();
        Assert.Same(this.scene.NoImage, this.Preview);
        Assert.False(this.CanStart);
        Assert.False(this.scene.Shown("LoadingPanel"));
        Assert.False(File.Exists(this.LastPicture));

        // Once a picture is saved, a later small pick keeps that picture in the preview instead of
        // the placeholder.
        this.Pick(this.RedCornerPicture());
        Frames();
        this.Pick(small);
        Frames();
        AssertColour(Red, this.Preview.texture, 10, 1013);
        Assert.True(this.CanStart);
        Assert.False(this.scene.Shown("LoadingPanel"));
    }

    [Fact]
    public void ClosedPickerHidesTheLoadingPanelAndPickerErrorsShowForThreeSeconds()
    {
        this.Open();
        this.scene.Canvas.transform.Find("LoadingPanel").gameObject.SetActive(true);
        this.Pick(null);
        Assert.False(this.scene.Shown("LoadingPanel"));
        Assert.Same(this.scene.NoImage, this.Preview);

        this.Pick(Path.Combine(this.folder, "missing.jpg"));
        Assert.Contains("missing.jpg", this.Text("LoadingPanel/Panel/Content/txt_loading_text"));
        // The picker's error stays 2.9 seconds and is gone by 3.1.
        Seconds(2.9f);
        Assert.True(this.scene.Shown("LoadingPanel"));
        Seconds(0.2f);
        Assert.False(this.scene.Shown("LoadingPanel"));

        this.scene.Screen.OnImageSelectedError(string.Empty);
        Assert.False(this.scene.Shown("LoadingPanel"));
    }

    [Fact]
    public void RotateTurnsThePictureUpsideDownAndSavesIt()
    {
        this.Open();
        this.Pick(this.RedCornerPicture());
        Frames();

        // Turning the picture upside down moves the red quarter from top left to bottom right, in
        // the preview and the saved file alike.
        this.scene.Screen.RotateImage();
        Frames();

        AssertColour(Blue, this.Preview.texture, 10, 1013);
        AssertColour(Red, this.Preview.texture, 1013, 10);
        AssertColour(Red, Load(this.LastPicture), 1013, 10);
    }

    [Fact]
    public void GalleryPictureGoesToThePreview()
    {
        this.Open();

        // Index 2 shows Gallery[1], one below the index.
        this.scene.Screen.SelectedChange(2);

        Assert.Same(this.scene.Gallery[1], this.Preview);
    }
}
