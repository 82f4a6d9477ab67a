// J17: progress saved through AchievementData and JsonManager comes back through MainManuManager.Load.
using System.Collections.Generic;
using System.IO;
using Xunit;

public class SaveTests
{
    [Fact]
    public void SavedProgressIsReadBackInANewScene()
    {
        Play.NewSave();
        Play.Start();
        AchievementData save = MainManuManager.Inst.statData;
        save.Save(new List<int> { 3, 7 }, 4, 2, 1, "KIM");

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
        Assert.True(File.Exists(dir + "/SaveData/StatData.json"));
        Assert.Equal(0, save._Day);
        Assert.Equal(1, save._Difficulty);
        Assert.Equal("", save._Name);
        Assert.Empty(save._CollectionItemIDs);
    }
}
