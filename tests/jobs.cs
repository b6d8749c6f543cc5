using UnityEngine;
using Xunit;

public class jobs : on_level
{
    [Fact]
    public void a_race_ends_with_the_result_panel()
    {
        start(0);
        until_result();
        Assert.Equal("YOU WIN!", g.tx_win_lose.text);
    }
}
