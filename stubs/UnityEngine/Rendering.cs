// Stand-in for Unity's rendering, which no registry serves: renderers, materials, meshes, lines and the camera
// hold their values and draw nothing.
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled=true;
		private Material instance;

		// a renderer keeps its own copy of the material it is given, as Unity's renderer.material does
		public Material material{
			get{return instance;}
			set{
				instance=new Material();
				instance.color=value.color;
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class Material {
		public Color color=Color.white;
	}

	public class Mesh {
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;

		public void Clear(){
			vertices=null;
			uv=null;
			triangles=null;
		}

		public void RecalculateNormals(){
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh=new Mesh();
	}

	public class LineRenderer : Component {
		public void SetVertexCount(int count){
		}

		public void SetWidth(float start,float end){
		}
	}

	public class Camera : Component {
		// only DrawLoadCar reads it, and nothing calls DrawLoadCar: the start sets no camera
		public static Camera main;

		public Vector3 ScreenToViewportPoint(Vector3 point){
			return new Vector3(point.x/Screen.width,point.y/Screen.height,point.z);
		}
	}
}
