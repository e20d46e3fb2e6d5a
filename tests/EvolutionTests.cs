/*
 * Plays whole generations through Program.Command and checks how DebugGenShapes ranks the eight
 * runs and picks parents, plus Car's random genes and crossover; the constructor empties
 * PlayerPrefs so saved-car counts start at zero.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class EvolutionTests {
	public EvolutionTests(){
		PlayerPrefs.DeleteAll();
	}

	// one car a distance, each ended by Kill
	static Car[] Play(DebugGenShapes game,params float[] distances){
		Car[] cars=new Car[distances.Length];
		for(int i=0;i<distances.Length;i++){
			// Read before the run, since Kill brings the next car.
			cars[i]=game.carScript;
			if(distances[i]>0){
				Program.Command(game,"move "+distances[i]);
			}
			Program.Command(game,"click Kill");
		}
		return cars;
	}

	[Fact]
	public void EighthCarEndsTheGenerationAndTheBestThreeAreMated(){
		StringWriter output=new StringWriter();
		Console.SetOut(output);
		DebugGenShapes game=Program.LoadScene();
		Car[] cars=Play(game,1,2,3,4,5,6,7,8);
		// 4.50 is 36/8, the mean of the distances 1 to 8.
		Assert.Contains("label Generation: 0 - 4.50\n",GUI.drawn);
		Assert.DoesNotContain(GUI.drawn,e=>e.Contains("Car 7 -"));
		Assert.Equal(1,game.generation);
		// Parents go best first: the runs of 8, 7 and 6.
		Assert.Equal(new Car[]{cars[7],cars[6],cars[5]},game.parents);
		// Car.GetInfo logs the best car; its empty monicker leaves two spaces after Car.
		Assert.Contains("Car  - 8.00m",output.ToString());
		Assert.Equal(1,PlayerPrefs.GetInt("savedCars"));
		Assert.Equal(4,game.GetComponents<Car>().Length);
		Assert.Same(cars[7],game.carScript.getParent(0));
		Assert.Same(cars[6],game.carScript.getParent(1));
		Assert.Equal(2,GameObject.FindGameObjectsWithTag("ParentCar").Length);
		// 3.5 s is 210 frames, after which the parents tagged ParentCar are gone.
		Program.Command(game,"wait 3.5");
		Assert.Empty(GameObject.FindGameObjectsWithTag("ParentCar"));
	}

	[Fact]
	public void FirstCarThatWentFurthestIsMatedWithTheNextBestTwo(){
		DebugGenShapes game=Program.LoadScene();
		Car[] cars=Play(game,8,7,6,5,4,3,2,1);
		Assert.Equal(new Car[]{cars[0],cars[1],cars[2]},game.parents);
	}

	[Fact]
	public void SelectedCarBecomesAParentThoughOthersWentFurther(){
		DebugGenShapes game=Program.LoadScene();
		Car chosen=game.carScript;
		Program.Command(game,"click Select");
		Assert.Contains("box Car Selected",GUI.drawn);
		Assert.DoesNotContain("button Select",GUI.drawn);
		Program.Command(game,"click Kill");
		Assert.Contains("button Select",GUI.drawn);
		Play(game,2,3,4,5,6,7,8);
		// chosen went 0, yet it leads the parents.
		Assert.Same(chosen,game.parents[0]);
	}

	[Fact]
	public void LaterGenerationReplacesABestCarBelowTheGenerationNumberWithARandomParent(){
		DebugGenShapes game=Program.LoadScene();
		Play(game,1,2,3,4,5,6,7,8);
		// The best child went 0.5, below the generation number, so the first parent is a fresh
		// random car, which has no parents.
		Car[] children=Play(game,0,0.5f,0,0,0,0,0,0);
		Assert.Equal(2,game.generation);
		Assert.DoesNotContain(game.parents[0],children);
		Assert.Null(game.parents[0].getParent(0));
	}

	[Fact]
	public void RandomCarAnglesRiseAndWheelsStayWithinTheLimit(){
		Car car=new GameObject("cars").AddComponent<Car>();
		car.wheelChance=1;
		// With wheelChance 1 every vertex draws a wheel; randomCar(2) keeps the first two and
		// zeroes the rest.
		car.randomCar(2);
		int wheels=0;
		for(int j=0;j<Car.maxShapes;j++){
			if(j>0){
				// Vertex j's angle stays in its own slice of 360/8 = 45 degrees.
				Assert.True(car.getAngle(j)>car.getAngle(j-1));
			}
			wheels+=car.getWheelPos(j);
		}
		Assert.Equal(2,wheels);
	}

	[Fact]
	public void ChildTakesEachVertexFromOneOfItsParents(){
		GameObject cars=new GameObject("cars");
		Car a=cars.AddComponent<Car>();
		Car b=cars.AddComponent<Car>();
		Car child=cars.AddComponent<Car>();
		a.randomCar(4);
		b.randomCar(4);
		child.mutationRate=0;
		child.MakeChild(a,b);
		for(int j=0;j<Car.maxShapes;j++){
			// With no mutation, the angle shows which parent vertex j came from, and every other
			// gene must match that parent.
			Car from=child.getAngle(j)==a.getAngle(j)?a:b;
			Assert.Equal(from.getAngle(j),child.getAngle(j));
			Assert.Equal(from.getMag(j),child.getMag(j));
			Assert.Equal(from.HasWheel(j),child.HasWheel(j));
			Assert.Equal(from.getColor(j),child.getColor(j));
		}
	}
}
