// The start (J23) and the game's texts (J12): the title-to-lobby step through the start's builder, and a key
// looked up through LocalizationDrop.
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from a fresh save and Play.Start. The first opens the lobby from a held door.
/// The second points one localized label at a known key and then at an unknown one.
/// </summary>
public class StartTests
{
    [Fact]
    public void HoldingAHoveredDoorOpensTheLobby()
    {
        Play.NewSave(2);
        Play.Start();
        Assert.False(GameManager.Inst.lobbyUI.activeSelf);

        // Door 0 is opened through Play.Open with 1. The lobby showing, the door's open flag and
        // the printed open sound all have to follow from this one call.
        Play.Open(Play.Door(0), 1);

        Assert.True(GameManager.Inst.lobbyUI.activeSelf);
        Assert.True(Play.Door(0).doorIsOpen);
        Assert.True(Play.Printed("sound: open"));
    }

    [Fact]
    public void AKeyShowsItsTextAndAMissingKeyTheMissingString()
    {
        Play.NewSave();
        Play.Start();
        LocalizedText label = new GameObject("Label", typeof(TextMeshProUGUI)).AddComponent<LocalizedText>();
        label.textType = LocalizedText.type.Story;
        label.key = "char-1";
        // After one step the label writes its key's Story text into the TextMeshProUGUI on the
        // same object.
        Engine.Step();
        string text = label.GetComponent<TMP_Text>().text;
        Assert.Equal(LocalizationDrop.Inst.Story.GetLocalizedValue("char-1"), text);
        Assert.DoesNotContain(LocalizationManager.missingTextString, text);

        // The new key and p set back to 0 are both in place before the next step. After that step
        // the text must be exactly the missing string.
        label.key = "no-such-key";
        label.p = 0;
        Engine.Step();
        Assert.Equal(LocalizationManager.missingTextString, label.GetComponent<TMP_Text>().text);
    }
}
