// Stand-in for the Unity engine, which no registry serves: the frame loop that drives the live MonoBehaviours,
// time, input, the application, the screen, PlayerPrefs (kept in a file between runs) and the log (standard output).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
namespace UnityEngine {
	public class Engine {
		private static Dictionary<(System.Type,string),MethodInfo> methods=new Dictionary<(System.Type,string),MethodInfo>();

		// empties the world, for the start and for each test
		public static void Reset(){
			GameObject.live.Clear();
			Time.time=0.0f;
			Time.timeScale=1.0f;
			Application.quit=false;
		}

		// Start on each new MonoBehaviour, then Update, then OnGUI twice as Unity calls it: for the player's input, then to repaint
		public static void Frame(){
			// Game time moves a fixed 1/60 s a frame, scaled by timeScale; Unity measures the real
			// frame time instead.
			Time.deltaTime=Time.timeScale/60.0f;
			Time.time+=Time.deltaTime;
			List<MonoBehaviour> behaviours=new List<MonoBehaviour>();
			foreach(GameObject o in GameObject.live){
				behaviours.AddRange(o.components.OfType<MonoBehaviour>());
			}
			List<MonoBehaviour> fresh=behaviours.FindAll(b=>!b.started);
			foreach(MonoBehaviour b in fresh){
				b.started=true;
			}
			Call(fresh,"Start");
			Call(behaviours,"Update");
			for(int pass=0;pass<2;pass++){
				GUI.drawn.Clear();
				Call(behaviours,"OnGUI");
				GUI.click=null;
				GUI.typed=null;
			}
			Input.pressed=KeyCode.None;
		}

		static void Call(List<MonoBehaviour> behaviours,string method){
			foreach(MonoBehaviour b in behaviours){
				MethodInfo m;
				if(!methods.TryGetValue((b.GetType(),method),out m)){
					m=b.GetType().GetMethod(method,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
					methods[(b.GetType(),method)]=m;
				}
				if(m!=null && !b.destroyed){
					m.Invoke(b,BindingFlags.DoNotWrapExceptions,null,null,null);
				}
			}
		}
	}

	public class Time {
		public static float time=0.0f,deltaTime=0.0f,timeScale=1.0f;
	}

	public enum KeyCode{None,Escape}

	public class Input {
		// the key the player presses in the next frame
		public static KeyCode pressed=KeyCode.None;

		public static bool GetKeyDown(KeyCode key){
			return key==pressed;
		}
	}

	public class Application {
		public static bool quit=false;

		public static void Quit(){
			quit=true;
		}
	}

	public class Screen {
		/// <summary>
		/// A fixed size, where Unity gives the window's current size.
		/// </summary>
		public static int width=800,height=480;
		public static int sleepTimeout;
	}

	public class SleepTimeout {
		public const int NeverSleep=-1;
	}

	public class Debug {
		public static void Log(object message){
			System.Console.WriteLine(message);
		}
	}

	// a missing key reads 0, 0f or ""
	public class PlayerPrefs {
		private static Dictionary<string,object> prefs=new Dictionary<string,object>();
		private static string file;

		// reads the prefs that the last run saved in this file, a line a key: its type (i, f or s), the key and the value
		public static void Load(string path){
			file=path;
			if(!File.Exists(path)){
				return;
			}
			foreach(string line in File.ReadAllLines(path)){
				string[] parts=line.Split(new char[]{' '},3);
				prefs[parts[1]]=parts[0]=="i"?int.Parse(parts[2]):parts[0]=="f"?float.Parse(parts[2],CultureInfo.InvariantCulture):(object)parts[2];
			}
		}
		public static void Save(){
			File.WriteAllLines(file,prefs.Select(p=>(p.Value is int?"i":p.Value is float?"f":"s")+" "+p.Key+" "+System.Convert.ToString(p.Value,CultureInfo.InvariantCulture)));
		}
		public static bool HasKey(string key){
			return prefs.ContainsKey(key);
		}
		public static void DeleteAll(){
			prefs.Clear();
		}

		public static void SetInt(string key,int value){
			prefs[key]=value;
		}
		public static void SetFloat(string key,float value){
			prefs[key]=value;
		}
		public static void SetString(string key,string value){
			prefs[key]=value;
		}
		public static int GetInt(string key){
			return Get(key,0);
		}
		public static float GetFloat(string key){
			return Get(key,0.0f);
		}
		public static string GetString(string key){
			return Get(key,string.Empty);
		}

		static T Get<T>(string key,T missing){
			object value;
			return prefs.TryGetValue(key,out value) && value is T?(T)value:missing;
		}
	}
}
