// J17: progress saved through AchievementData and JsonManager comes back through MainManuManager.Load.
// J21: the collection ids kept in the save; StatData.Print.
using System.Collections.Generic;
using System.IO;
using Stubs;
using Xunit;

/// <summary>
/// Each test starts from a new temporary save folder made by Play.NewSave and rebuilds MainGame
/// with Play.Start. The progress it checks is always read from MainManuManager.Inst.statData.
/// </summary>
public class SaveTests
{
    [Fact]
    public void SavedProgressIsReadBackInANewScene()
    {
        Play.NewSave();
        Play.Start();
        AchievementData save = MainManuManager.Inst.statData;
        save.Save(new List<int> { 3, 7 }, 4, 2, 1, "KIM");

        // A second Play.Start resets the engine and rebuilds the scene, so these values can only
        // come from the file that Save wrote into the same folder.
        Play.Start();
        save = MainManuManager.Inst.statData;
        Assert.Equal(4, save._Day);
        Assert.Equal(2, save._Difficulty);
        Assert.Equal(1, save._StoryChoice);
        Assert.Equal("KIM", save._Name);
        Assert.Equal(new List<int> { 3, 7 }, save._CollectionItemIDs);
    }

    [Fact]
    public void AMissingSaveGivesTheDefault()
    {
        string dir = Play.NewSave();
        Play.Start();
        AchievementData save = MainManuManager.Inst.statData;
        // NewSave wrote no file here, so the file must have been written by the scene itself when
        // it found no save; the defaults that follow are what it loaded.
        Assert.True(File.Exists(dir + "/SaveData/StatData.json"));
        Assert.Equal(0, save._Day);
        Assert.Equal(1, save._Difficulty);
        Assert.Equal("", save._Name);
        Assert.Empty(save._CollectionItemIDs);
    }

    [Fact]
    public void ASaveStaysOnDiskUntilARetryReadsItBack()
    {
        Play.NewSave(2, "KIM");
        Play.Start();
        AchievementData save = MainManuManager.Inst.statData;
        save.Save(new List<int> { 5 }, 3, 1, 2, "LEE");
        Assert.Equal(2, save._Day); // Save writes a new object, not statData

        // GameRetry reloads statData from disk. One Step is played before it is read again, and
        // the values are then those Save wrote: day 3, story choice 2, "LEE" and [5].
        MainManuManager.Inst.GameRetry();
        Engine.Step();
        save = MainManuManager.Inst.statData;
        Assert.Equal(3, save._Day);
        Assert.Equal(2, save._StoryChoice);
        Assert.Equal("LEE", save._Name);
        Assert.Equal(new List<int> { 5 }, save._CollectionItemIDs);
    }

    // J21
    [Fact]
    public void ACollectionIdIsAddedOnceOnlyForIdZeroAndSaved()
    {
        string dir = Play.NewSave(2);
        Play.Start();
        AchievementData save = MainManuManager.Inst.statData;
        save.AddAchievementID(0, 5, save);
        // The second call with the same id 5 leaves the list at one entry.
        save.AddAchievementID(0, 5, save);
        // _Day is changed only in memory, so the "_Day":4 found in the file can only come from the
        // save made by the next call.
        save._Day = 4;
        save.AddAchievementID(1, 9, save); // another id adds nothing but still saves
        Assert.Equal(new List<int> { 5 }, save._CollectionItemIDs);
        Assert.True(save.ContainsAchievementID(0, 5));
        Assert.False(save.ContainsAchievementID(0, 9));
        Assert.True(save.ContainsAchievementID(1, 9));
        Assert.Contains("\"_Day\":4,", File.ReadAllText(dir + "/SaveData/StatData.json"));

        // The duplicate check reads this list, the id goes to a's.
        var other = new AchievementData(true, new List<int>(), 4, 1, 0, "TESTER");
        // 5 is already in save's list, so nothing is added to other. 6 is not, so other ends with
        // [6] while save keeps [5].
        save.AddAchievementID(0, 5, other);
        save.AddAchievementID(0, 6, other);
        Assert.Equal(new List<int> { 6 }, other._CollectionItemIDs);
        Assert.Equal(new List<int> { 5 }, save._CollectionItemIDs);

        // After a rebuild, statData holds [6], so the last write to disk was other's data.
        Play.Start();
        Assert.Equal(new List<int> { 6 }, MainManuManager.Inst.statData._CollectionItemIDs);
    }

    [Fact]
    public void StatDataPrintCopiesTheCountersIntoItsTarget()
    {
        // Print is called on a fresh zeroed StatData, so the eight values can only reach target
        // through its last argument.
        var target = new StatData(false, 0, 0, 0, 0, 0, 0, 0, 0);
        new StatData(false, 0, 0, 0, 0, 0, 0, 0, 0).Print(1, 2, 3, 4, 5, 6, 7, 8, target);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new[] { target.highestScore, target.deathsNumber,
            target.doorOpenClosed, target.knockNumber, target.damagesNumber, target.useItemNumber,
            target.postersNumber, target.abnormalNumber });
    }
}
