/*
 * Drives the main menu scene from start to exit. The menu stays hidden until the intro animation's
 * end event fires. After that, the title glow must pulse smoothly, and the play button must grow
 * and play a sound on hover. The background must switch between two alphas. Quitting must request
 * exit, and playing must load Intro with the cursor hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MainMenuShowsAfterItsIntroAndStartsTheGame()
    {
        GameObject menu = Named("Menu");
        Assert.False(menu.activeSelf);
        Engine.AnimationEvent(Named("IntroAnimation"), "AnimationEnd");
        Engine.Frame();
        Assert.True(menu.activeSelf);
        Assert.True(Named("TitleText").activeSelf);
        Assert.True(Cursor.visible);

        Image glowImage = Named("TitleBackgroundGlow").GetComponent<Image>();
        Color glow = glowImage.color;
        Engine.Frame();
        Assert.NotEqual(glow.a, glowImage.color.a);
        for (int i = 0; i < 100; i++)
        {
            float before = glowImage.color.a;
            Engine.Frame();
            // Each frame may move the glow alpha by at most 3.5/255, so a pulse that jumped from
            // 1.0 to 0.5 in one frame would fail here.
            Assert.InRange(Mathf.Abs(glowImage.color.a - before), 0f, 3.5f / 255f);
        }

        GameObject play = Named("PlayButton");
        play.GetComponent<OnMouseScale>().PointerEnter();
        Assert.Equal(6f, play.transform.localScale.x, 3);
        Assert.True(play.GetComponent<AudioSource>().isPlaying);
        play.GetComponent<OnMouseScale>().PointerExit();
        Assert.Equal(5f, play.transform.localScale.x, 3);

        var background = Object.FindObjectOfType<BackgroundHandler>();
        background.MakeTransparentBackground();
        Assert.Equal(80f / 255f, background.BackgroundImage.color.a, 3);
        background.MakeVisibleBackground();
        Assert.Equal(225f / 255f, background.BackgroundImage.color.a, 3);

        Object.FindObjectOfType<MainMenuScript>().QuitGame();
        Assert.True(Engine.QuitRequested);
        Object.FindObjectOfType<MainMenuScript>().PlayGame();
        Engine.Frame();
        Assert.Equal("Intro", Scene);
        Assert.False(Cursor.visible);
    }
}
