// Stand-in for the Unity engine's maths, which no registry serves: vectors, colours, Mathf and Random.
namespace UnityEngine {
	public struct Vector2 {
		public float x,y;

		public Vector2(float x,float y){
			this.x=x;
			this.y=y;
		}

		public static Vector2 operator*(Vector2 v,float d){
			return new Vector2(v.x*d,v.y*d);
		}
	}

	public struct Vector3 {
		public float x,y,z;

		public Vector3(float x,float y,float z){
			this.x=x;
			this.y=y;
			this.z=z;
		}

		public static Vector3 operator+(Vector3 a,Vector3 b){
			return new Vector3(a.x+b.x,a.y+b.y,a.z+b.z);
		}

		public static Vector3 operator-(Vector3 a,Vector3 b){
			return new Vector3(a.x-b.x,a.y-b.y,a.z-b.z);
		}

		public static Vector3 operator*(Vector3 v,float d){
			return new Vector3(v.x*d,v.y*d,v.z*d);
		}

		// interpolates linearly, which is all the camera needs
		public static Vector3 Slerp(Vector3 from,Vector3 to,float t){
			return from+(to-from)*System.Math.Clamp(t,0.0f,1.0f);
		}
	}

	public struct Quaternion {
		/// <summary>
		/// Ignores euler and gives an empty value, unlike Unity, which turns the angles into a
		/// rotation.
		/// </summary>
		public static Quaternion Euler(Vector3 euler){
			return new Quaternion();
		}
	}

	public struct Color {
		public float r,g,b;

		public Color(float r,float g,float b){
			this.r=r;
			this.g=g;
			this.b=b;
		}

		public static Color red{
			get{return new Color(1,0,0);}
		}
		public static Color white{
			get{return new Color(1,1,1);}
		}
		public static Color grey{
			get{return new Color(0.5f,0.5f,0.5f);}
		}
	}

	public class Mathf {
		public const float Deg2Rad=(float)(System.Math.PI/180.0);

		public static float Cos(float f){
			return (float)System.Math.Cos(f);
		}

		public static float Sin(float f){
			return (float)System.Math.Sin(f);
		}
	}

	public class Random {
		private static System.Random generator=new System.Random();

		public static float value{
			// Never reaches 1, unlike Unity's Random.value, which can return 1.
			get{return (float)generator.NextDouble();}
		}

		// the upper bound is left out
		public static int Range(int min,int max){
			return generator.Next(min,max);
		}

		public static float Range(float min,float max){
			return min+(max-min)*value;
		}
	}
}
