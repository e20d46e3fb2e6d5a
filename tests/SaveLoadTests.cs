/*
 * Drives the save and load dialogs through Program.Command and checks PlayerPrefs, Car.saveCar,
 * Car.loadCars and deleteSavedCars. Saved cars are numbered from 0 under savedCars, each key being
 * that number, a gene key and a vertex, as in 0a3; the constructor empties PlayerPrefs first.
 */
using UnityEngine;
using Xunit;

public class SaveLoadTests {
	public SaveLoadTests(){
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Each of the three commands is a frame of its own: open, type, press.
	/// </summary>
	static void Save(DebugGenShapes game,string name){
		Program.Command(game,"click Save Car");
		Program.Command(game,"type "+name);
		Program.Command(game,"click SAVE");
	}

	[Fact]
	public void SaveStoresTheCarUnderTheTypedName(){
		DebugGenShapes game=Program.LoadScene();
		Program.Command(game,"click Save Car");
		Assert.Contains("box SAVE",GUI.drawn);
		// The open dialog slows time to 0.01; SAVE restores 1.
		Assert.Equal(0.01f,Time.timeScale);
		Program.Command(game,"type Speedy Gonzales the Fastest Car");
		Program.Command(game,"click SAVE");
		Assert.DoesNotContain("box SAVE",GUI.drawn);
		Assert.Equal(1.0f,Time.timeScale);
		Assert.Equal(1,PlayerPrefs.GetInt("savedCars"));
		// Cut to its first 25 characters, the text field's limit.
		Assert.Equal("Speedy Gonzales the Faste",PlayerPrefs.GetString("0name"));
		Assert.Equal(game.carScript.getAngle(3),PlayerPrefs.GetFloat("0a3"));
		// a restart keeps the saved cars
		Program.LoadScene();
		// Engine.Reset clears the world and time but not PlayerPrefs.
		Assert.Equal(1,PlayerPrefs.GetInt("savedCars"));
	}

	[Fact]
	public void CloseSavesNothingAndAnEmptyNameIsSavedAsUnnamed(){
		DebugGenShapes game=Program.LoadScene();
		Program.Command(game,"click Save Car");
		Program.Command(game,"click X");
		Assert.DoesNotContain("box SAVE",GUI.drawn);
		Assert.Equal(0,PlayerPrefs.GetInt("savedCars"));
		Save(game,"");
		// An empty type command leaves the field blank, so the car is stored as Unnamed.
		Assert.Equal("Unnamed",PlayerPrefs.GetString("0name"));
	}

	[Fact]
	public void LoadRebuildsTheChosenCarAndXDeletesOne(){
		DebugGenShapes game=Program.LoadScene();
		Car alpha=game.carScript;
		Save(game,"Alpha");
		// Kill brings a new car, so Beta holds other genes than Alpha.
		Program.Command(game,"click Kill");
		Save(game,"Beta");
		Program.Command(game,"click Load Car");
		Assert.Contains("button Alpha",GUI.drawn);
		Assert.Contains("button Beta",GUI.drawn);
		Program.Command(game,"click Alpha");
		Assert.DoesNotContain("button Beta",GUI.drawn);
		Assert.Equal("Alpha",game.carScript.monicker);
		// Alpha's colors must come back on the rebuilt car's shapes.
		Transform shapes=game.car.transform.FindChild("triangle").FindChild("shapes");
		for(int j=0;j<Car.maxShapes;j++){
			Assert.Equal(alpha.getColor(j),shapes.children[j].gameObject.renderer.material.color);
		}
		Program.Command(game,"click Load Car");
		// The trailing 1 has Command press the first X, which deletes Alpha, saved first.
		Program.Command(game,"click X 1");
		Assert.Equal(1,PlayerPrefs.GetInt("savedCars"));
		Assert.DoesNotContain("button Alpha",GUI.drawn);
		Assert.Contains("button Beta",GUI.drawn);
		// loading during the last car of a round: the loaded car ends the round
		while(game.carCount<7){
			Program.Command(game,"click Kill");
		}
		Program.Command(game,"click Beta");
		Program.Command(game,"click Kill");
		// A round is eight runs, counted 0 to 7, so the loaded Beta takes the last and its Kill
		// ends generation 0.
		Assert.Equal(1,game.generation);
	}

	[Fact]
	public void SavedCarLoadsWithTheSameNameAndGenes(){
		Car car=new GameObject("cars").AddComponent<Car>();
		car.randomCar(4);
		car.monicker="Zoom";
		car.saveCar();
		// loadCars adds each saved car as a new component on this car's GameObject.
		Car loaded=car.loadCars()[0];
		Assert.Equal("Zoom",loaded.monicker);
		for(int j=0;j<Car.maxShapes;j++){
			Assert.Equal(car.getAngle(j),loaded.getAngle(j));
			Assert.Equal(car.getMag(j),loaded.getMag(j));
			Assert.Equal(car.getWheelPos(j),loaded.getWheelPos(j));
			Assert.Equal(car.getWheelRadius(j),loaded.getWheelRadius(j));
			Assert.Equal(car.getColor(j),loaded.getColor(j));
		}
	}

	[Fact]
	public void DeletingTheMiddleOfThreeKeepsTheOthersInOrder(){
		DebugGenShapes game=Program.LoadScene();
		float[] angles=new float[3];
		string[] names={"A","B","C"};
		for(int i=0;i<3;i++){
			game.carScript.randomCar(4);
			game.carScript.monicker=names[i];
			angles[i]=game.carScript.getAngle(0);
			game.carScript.saveCar();
		}
		// Deleting number 1 moves C down to number 1, name and genes with it.
		game.deleteSavedCars(1);
		Car[] left=game.carScript.loadCars();
		Assert.Equal(2,left.Length);
		Assert.Equal("A",left[0].monicker);
		Assert.Equal("C",left[1].monicker);
		Assert.Equal(angles[2],left[1].getAngle(0));
	}
}
