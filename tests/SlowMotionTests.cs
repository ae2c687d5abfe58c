/*
 * Three play-mode tests load the SlowMotion scene, advance time in chunks and check the effect's
 * public state: its time scale, step index, camera pose and lens, post effects, particle count and
 * the target's parent and position after the hit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SlowMotionTests : Play
{
    [Fact]
    public void TheShotSlowsTimeFollowsTheBulletAndTurnsTheCameraOffAfterTheHit()
    {
        Load("SlowMotion");
        SlowMotionEffect effect = Find<SlowMotionEffect>();
        // The time scale must match 0.2/3 (about 0.0667) to four decimal places.
        Assert.Equal(0.2f / 3f, Time.timeScale, 4);
        Run(2);
        Assert.Equal(2, effect.index);
        Assert.InRange(effect.myCam.transform.position.z, 30f, 60f);
        Assert.InRange(effect.myCam.fieldOfView, 30f, 40f);
        Assert.True(effect.DepthEffect.enabled);
        Run(1.1f);
        Assert.True(effect.MotionBlurEffect.enabled);
        Assert.Same(effect.tempTarget, effect.DepthEffect.focalTransform);
        Run(29);
        Assert.True(effect.myCam.enabled);
        Run(1.5f);
        Assert.Contains("SlowMotionCamera: camera at", Program.Screen());
        Assert.Contains(", off", Program.Screen());
        Do("SlowMotionEffect.CallDeath:Target");
        Assert.Null(effect.tempTarget.parent);
        // Comparing formatted strings lets small float differences between the two vectors pass.
        Assert.Equal(effect.hitPOs.ToString(), effect.tempTarget.position.ToString());
    }

    [Fact]
    public void ASecondShotEmitsItsParticlesAgainAndASideViewEasesFromTheImpact()
    {
        Load("SlowMotion");
        SlowMotionEffect effect = Find<SlowMotionEffect>();
        Run(3.5f);
        // After a single shot, exactly one particle system must exist.
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
        effect.HitView = SlowMotionEffect.afterHit.left;
        effect.cameraViewAfterHit = new Vector3(6f, 3f, 0f);
        effect.target.transform.position = new Vector3(20f, 0f, 60f);
        effect.MakeAction(effect.target, 60f, effect.target.transform.position, new Vector3(20f, 0f, 0f), new Vector3(0f, 0f, 1f));
        Run(3.5f);
        // A second shot must add another particle system, giving two in total.
        Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Length);
        Run(30);
        Assert.InRange(effect.myCam.transform.position.x, 14f, 16f);
        Assert.InRange(effect.myCam.transform.position.y, 3f, 5.5f);
    }

    [Fact]
    public void InDistanceModeTheStepsSplitTheFlightAndTimeRunsOn()
    {
        Load("SlowMotion");
        SlowMotionEffect effect = Find<SlowMotionEffect>();
        effect.distanceBaseOrTimeBase = true;
        effect.MakeAction(effect.target, 60f, effect.hitPOs, Vector3.zero, new Vector3(0f, 0f, 1f));
        // In distance mode the time scale stays at 1.
        Assert.Equal(1f, Time.timeScale);
        // For the 60-unit flight, these are 0.2, 0.5 and 0.9 of the distance.
        Assert.Equal(new[] { 12f, 30f, 54f }, effect.StepsOfCamera.Select(step => step.getDistanceOfStep()));
        Run(0.08f);
        Assert.Equal(1, effect.index);
        // At full speed, the steps advance within fractions of a second.
        Run(0.09f);
        Assert.Equal(2, effect.index);
    }
}
