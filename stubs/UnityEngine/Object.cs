// Stand-in for the Unity engine, which no registry serves: GameObjects, their components and transforms in one live world.
// It holds only what the game's scripts, the start and the other stand-ins call.
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed=false;

		// a GameObject goes with its children, from Find and the frame loop at once
		public static void Destroy(Object o){
			if(o==null || o.destroyed){
				return;
			}
			if(o is GameObject){
				((GameObject)o).transform.parent=null;
			}
			o.Remove();
		}

		// the original is the blank placeholder that the scene hands in: its clone is a new GameObject at that place
		public static Object Instantiate(Object original,Vector3 position,Quaternion rotation){
			GameObject clone=new GameObject(original.name+"(Clone)");
			clone.transform.position=position;
			return clone;
		}

		internal virtual void Remove(){
			destroyed=true;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> live=new List<GameObject>();
		internal List<Component> components=new List<Component>();
		public string tag="Untagged";
		public Transform transform;

		public GameObject(string name){
			this.name=name;
			transform=AddComponent<Transform>();
			live.Add(this);
		}

		public GameObject gameObject{
			get{return this;}
		}

		public Renderer renderer{
			get{return GetComponent<Renderer>();}
		}

		public T AddComponent<T>() where T:Component,new(){
			return (T)Add(new T());
		}

		public Component AddComponent(string className){
			return Add((Component)System.Activator.CreateInstance(System.Type.GetType("UnityEngine."+className)));
		}

		Component Add(Component c){
			c.gameObject=this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>(){
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>(){
			return components.OfType<T>().ToArray();
		}

		internal override void Remove(){
			destroyed=true;
			live.Remove(this);
			foreach(Component c in components){
				c.destroyed=true;
			}
			foreach(Transform child in transform.children){
				child.gameObject.Remove();
			}
		}

		public static GameObject Find(string name){
			return live.Find(o=>o.name==name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag){
			return live.FindAll(o=>o.tag==tag).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type){
			GameObject primitive=new GameObject(type.ToString());
			primitive.AddComponent<MeshFilter>();
			primitive.AddComponent<MeshRenderer>();
			return primitive;
		}
	}

	public enum PrimitiveType{Sphere,Cube}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform{
			get{return gameObject.transform;}
		}

		public T[] GetComponents<T>(){
			return gameObject.GetComponents<T>();
		}

		internal override void Remove(){
			destroyed=true;
			gameObject.components.Remove(this);
		}
	}

	public class MonoBehaviour : Component {
		internal bool started=false;
	}

	// position is the parent's position plus localPosition; there is no rotation or scale to it
	public class Transform : Component {
		internal List<Transform> children=new List<Transform>();
		private Transform parentTransform=null;
		public Vector3 localPosition;
		public Vector3 localScale=new Vector3(1,1,1);

		public Vector3 position{
			get{return parentTransform==null?localPosition:parentTransform.position+localPosition;}
			set{localPosition=parentTransform==null?value:value-parentTransform.position;}
		}

		// as in Unity, a new parent keeps the world position
		public Transform parent{
			set{
				Vector3 p=position;
				if(parentTransform!=null){
					parentTransform.children.Remove(this);
				}
				parentTransform=value;
				if(value!=null){
					value.children.Add(this);
				}
				position=p;
			}
		}

		public Transform FindChild(string name){
			return children.Find(t=>t.gameObject.name==name);
		}
	}
}
