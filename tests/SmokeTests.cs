using Xunit;

public class SmokeTests
{
    [Fact]
    public void ShopStartsWithItemsUnowned()
    {
        Game.Load("Shop", "PlayerCrystals", 5);
        Assert.Equal("Red Shirt", Game.Text("Clothes1Name"));
        Assert.True(Game.Shown("Clothes1Buy"));
        Assert.False(Game.Shown("Clothes1Use"));
    }
}
