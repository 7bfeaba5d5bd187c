using UnityEngine;

public class BootTests
{
    [Fact]
    public void Boot_reaches_the_title_with_the_master_data_loaded()
    {
        Kit.NewGame();
        Kit.Boot_ToTitle();
        Assert.Equal("Scene_Opening", Kit.ActiveScene);
        Assert.NotNull(MasterData.I.GetItemParamFromId(1));
        Assert.Empty(Engine.Exceptions);
    }
}
