// The start: it plays Unity's part. It loads the scene that the game script sits on, plays the frames
// and passes on the player's commands, one a line, printing after each what the last frame drew.
using System;
using System.Globalization;
using UnityEngine;
public class Program {

	// the scene: the "Main Camera" with DebugGenShapes on it, given what the scene gives it, played for one frame
	public static DebugGenShapes LoadScene(){
		Engine.Reset();
		GameObject mainCamera=new GameObject("Main Camera");
		DebugGenShapes game=mainCamera.AddComponent<DebugGenShapes>();
		game.mat=new Material();
		// a blank placeholder for the wheel model
		game.prefabs[0]=new GameObject("wheel");
		game.boxStyle=new GUIStyle();
		Engine.Frame();
		return game;
	}

	public static void Command(DebugGenShapes game,string line){
		// At most two parts, so the argument keeps its inner spaces, as a typed name needs.
		string[] words=line.Trim().Split(new char[]{' '},2);
		string arg=words.Length>1?words[1]:string.Empty;
		int frames=1;
		switch(words[0]){
		case "wait":
			// Each frame is 1/60 s of game time at timeScale 1, so "wait 1.5" plays 90 frames.
			frames=(int)Math.Round(float.Parse(arg,CultureInfo.InvariantCulture)*60);
			break;
		case "move":
			// stands in for the physics engine
			game.car.transform.position+=new Vector3(float.Parse(arg,CultureInfo.InvariantCulture),0,0);
			break;
		case "click":
			int n;
			int space=arg.LastIndexOf(' ');
			// A trailing whole number counts which same-labelled button is meant ("click X 1");
			// otherwise 1.
			if(space>0 && int.TryParse(arg.Substring(space+1),out n)){
				arg=arg.Substring(0,space);
			}else {
				n=1;
			}
			GUI.click=arg;
			GUI.clickNumber=n;
			break;
		case "type":
			GUI.typed=arg;
			break;
		case "key":
			if(arg=="escape"){
				Input.pressed=KeyCode.Escape;
			}
			break;
		default:
			Console.WriteLine("unknown command: "+line);
			return;
		}
		for(int i=0;i<frames && !Application.quit;i++){
			Engine.Frame();
		}
		// A count left after the frames means no button took the click; it is cleared so it cannot
		// fire later.
		if(GUI.clickNumber>0){
			Console.WriteLine("no button "+arg);
			GUI.clickNumber=0;
		}
	}

	static void Main(){
		// Unity keeps PlayerPrefs between runs, and so does the start, in this file
		PlayerPrefs.Load("PlayerPrefs.txt");
		DebugGenShapes game=LoadScene();
		Print();
		string line;
		while(!Application.quit && (line=Console.ReadLine())!=null){
			Command(game,line);
			Print();
		}
		if(Application.quit){
			Console.WriteLine("quit");
		}
		PlayerPrefs.Save();
	}

	static void Print(){
		foreach(string element in GUI.drawn){
			Console.WriteLine(element.Replace("\n","\\n"));
		}
	}
}
