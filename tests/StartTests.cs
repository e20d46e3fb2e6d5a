/*
 * Checks what the scene's first frame builds and draws, and how commands move the camera, end
 * runs, change track, show help and quit. A wait of s seconds plays round(s*60) frames of 1/60 s
 * and every other command one frame, so times here count frames.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// the engine stand-in is one static world
[assembly: CollectionBehavior(DisableTestParallelization=true)]

public class StartTests {
	[Fact]
	public void StartLaysTrackBuildsCarCallsAdsAndDrawsScreen(){
		StringWriter output=new StringWriter();
		Console.SetOut(output);
		DebugGenShapes game=Program.LoadScene();
		// Exactly one track, of 256 shapes, and a car of one shape per vertex and one Sphere per
		// wheel.
		Assert.Single(GameObject.live,o=>o.name=="track");
		Assert.Equal(256,GameObject.Find("track").transform.FindChild("rect").FindChild("shapes").children.Count);
		Assert.Equal(Car.maxShapes,game.car.transform.FindChild("triangle").FindChild("shapes").children.Count);
		int wheels=0;
		for(int j=0;j<Car.maxShapes;j++){
			if(game.carScript.HasWheel(j)!=-1){
				wheels++;
			}
		}
		Assert.Equal(wheels,game.car.transform.children.FindAll(t=>t.gameObject.name=="Sphere").Count);
		Assert.Contains("AdMobUnityPlugin.ShowAds()",output.ToString());
		foreach(string element in new string[]{"label 0.00m","label Current Generation","label Previous Generations","button Save Car","button Load Car","button Change Track","button Kill","button Select","button Help"}){
			Assert.Contains(element,GUI.drawn);
		}
	}

	[Fact]
	public void CameraFollowsTheCar(){
		DebugGenShapes game=Program.LoadScene();
		Program.Command(game,"move 10");
		Program.Command(game,"wait 1");
		// After 60 frames the camera is within 0.5 of the car's x, with z between -10 and -9.5.
		Assert.InRange(game.transform.position.x,9.5f,10.0f);
		Assert.InRange(game.transform.position.z,-10.0f,-9.5f);
	}

	[Fact]
	public void RunEndsWhenTheCarIsStuck(){
		DebugGenShapes game=Program.LoadScene();
		GameObject first=game.car;
		Program.Command(game,"move 12.5");
		Program.Command(game,"wait 3.9");
		// The move lands at frame 2, about 0.03 s; the waits reach about 3.93 s and 4.13 s, so a
		// car without progress ends between the two and a new car is built.
		Assert.Same(first,game.car);
		Program.Command(game,"wait 0.2");
		Assert.True(first.destroyed);
		Assert.NotNull(game.car.transform.FindChild("triangle"));
		Assert.Contains("label Car 0 - 12.50m\n",GUI.drawn);
	}

	[Fact]
	public void ProgressKeepsTheRunGoingUntilTheRoundTimeRunsOut(){
		DebugGenShapes game=Program.LoadScene();
		GameObject first=game.car;
		Program.Command(game,"wait 3");
		// Moving at about 3.03 s restarts the stuck clock, so the car still runs at 4.53 s; its
		// end by 5.53 s, only 2.5 s after the move and shorter than the stuck limit, comes from
		// the round time.
		Program.Command(game,"move 1");
		Program.Command(game,"wait 1.5");
		Assert.Same(first,game.car);
		Program.Command(game,"wait 1");
		Assert.True(first.destroyed);
		Assert.Contains("label Car 0 - 1.00m\n",GUI.drawn);
	}

	[Fact]
	public void KillEndsTheCarAtOnce(){
		DebugGenShapes game=Program.LoadScene();
		GameObject first=game.car;
		Program.Command(game,"move 3");
		// Kill ends the run in that frame, with the 3.00 m reached.
		Program.Command(game,"click Kill");
		Assert.True(first.destroyed);
		Assert.Contains("label Car 0 - 3.00m\n",GUI.drawn);
	}

	[Fact]
	public void ChangeTrackLaysTheChosenTrackAndBuildsANewCar(){
		DebugGenShapes game=Program.LoadScene();
		GameObject oldTrack=GameObject.Find("track");
		GameObject oldCar=game.car;
		Program.Command(game,"click Change Track");
		Assert.Contains("button Ramp",GUI.drawn);
		// Ramp destroys the old track and car and lays one new track.
		Program.Command(game,"click Ramp");
		Assert.True(oldTrack.destroyed);
		Assert.True(oldCar.destroyed);
		Assert.Single(GameObject.live,o=>o.name=="track");
		// the ramp climbs to 85 degrees, so its end lies far above its start
		Transform shapes=GameObject.Find("track").transform.FindChild("rect").FindChild("shapes");
		Assert.True(shapes.children[255].FindChild("p2").position.y>2000);
		Assert.Contains("button Change Track",GUI.drawn);
	}

	[Fact]
	public void HelpShowsAndHides(){
		DebugGenShapes game=Program.LoadScene();
		Program.Command(game,"click Help");
		Assert.Contains(GUI.drawn,e=>e.Contains("Welcome to Car Evolution"));
		// A second press hides the help.
		Program.Command(game,"click Help");
		Assert.DoesNotContain(GUI.drawn,e=>e.Contains("Welcome to Car Evolution"));
	}

	[Fact]
	public void EscapeQuits(){
		DebugGenShapes game=Program.LoadScene();
		Assert.False(Application.quit);
		// The key lasts one frame, in which the game must quit.
		Program.Command(game,"key escape");
		Assert.True(Application.quit);
	}
}
