/*
 * Checks that LanguageMgr.Get fills one parameter, passed alone or in an array, into entry 1 of
 * the level text.
 */
using Xunit;

public class LanguageTests
{
    [Fact]
    public void GetFillsTheParameterIntoTheShippedText()
    {
        TestGame.Boot();

        Assert.Equal("第3关", LanguageMgr.Instance.Get("level", 1, "3"));
        Assert.Equal("第12关", LanguageMgr.Instance.Get("level", 1, new[] { "12" }));
    }
}
