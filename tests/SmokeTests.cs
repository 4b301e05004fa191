using Xunit;
public class SmokeTests
{
    [Fact]
    public void LevelLoads()
    {
        Play.ToLevel(2);
        Assert.Equal("InGame", UnityEngine.Engine.SceneName);
        Assert.Equal("1/5", Host.Find("currentWaveTxt").GetComponent<UnityEngine.UI.Text>().text);
    }
}
