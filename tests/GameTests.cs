using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    [Fact]
    public void DiscoLightSwingsBetweenRedAndBlue()
    {
        Engine.Clear();
        GameObject light = new GameObject("Light");
        light.AddComponent<Light>();
        light.AddComponent<DiscoDance>();
        Engine.Run(0.5f);
        Assert.Equal(0.5f, light.GetComponent<Light>().color.b, 3);
        Assert.Equal(0.5f, light.GetComponent<Light>().color.r, 3);
        Engine.Run(0.5f);
        Assert.Equal(Color.blue, light.GetComponent<Light>().color);
        Engine.Run(1);
        Assert.Equal(Color.red.r, light.GetComponent<Light>().color.r, 3);
    }
}
