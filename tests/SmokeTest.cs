using UnityEngine;
using Xunit;

public class SmokeTest : EngineTest
{
    [Fact]
    public void Frames_run() { Host.RunFrames(2); Assert.Equal(2, Time.frameCount); }
}
