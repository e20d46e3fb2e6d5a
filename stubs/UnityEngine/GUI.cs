// Stand-in for Unity's GUI, as text: each element that a frame draws is recorded as a line,
// and a button returns true in the frame in which the player presses it.
using System.Collections.Generic;
namespace UnityEngine {
	public class GUI {
		public static List<string> drawn=new List<string>();
		// the label of the button that the player presses in the next frame, and which of the buttons with that label, from 1
		public static string click=null;
		public static int clickNumber=0;
		// what the player types into the next frame's text field
		public static string typed=null;

		public static void Label(Rect position,string text){
			drawn.Add("label "+text);
		}

		public static void Box(Rect position,string text){
			drawn.Add("box "+text);
		}

		public static void Box(Rect position,string text,GUIStyle style){
			Box(position,text);
		}

		public static bool Button(Rect position,string text){
			drawn.Add("button "+text);
			return text==click && --clickNumber==0;
		}

		public static string TextField(Rect position,string text,int maxLength){
			if(typed!=null){
				text=typed.Length>maxLength?typed.Substring(0,maxLength):typed;
			}
			drawn.Add("field "+text);
			return text;
		}

		public static void BeginGroup(Rect position){
		}

		public static void EndGroup(){
		}
	}

	public class GUIStyle {
		public int fontSize;
		public GUIStyleState normal=new GUIStyleState();
	}

	public class GUIStyleState {
		public Color textColor;
	}

	public struct Rect {
		public Rect(float x,float y,float width,float height){
		}
	}
}
