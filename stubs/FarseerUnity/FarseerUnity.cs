// Stand-in for Farseer physics and FarseerUnity's components, which no registry serves. A physics engine is not rebuilt:
// these hold the values set on them and nothing moves by itself (the start's move command pushes the car instead).
using UnityEngine;
namespace FarseerPhysics.Dynamics {
	public enum BodyType{Static,Dynamic}
}
namespace FarseerPhysics.Collision.Shapes {
	public enum ShapeType{Circle,Polygon}
}

public class FSBodyComponent : MonoBehaviour {
	public FarseerPhysics.Dynamics.BodyType Type=FarseerPhysics.Dynamics.BodyType.Dynamic;
}

public class FSShapeComponent : MonoBehaviour {
	public FarseerPhysics.Collision.Shapes.ShapeType SType=FarseerPhysics.Collision.Shapes.ShapeType.Polygon;
	public float Friction,Density;
	public bool UseUnityCollider;
	public Transform[] PolygonPoints;
	public CollisionGroupDef CollisionFilter;
	public FSCollisionGroup CollisionGroup;
}

public class FSRevoluteJointComponent : MonoBehaviour {
	public FSBodyComponent BodyA,BodyB;
	public float MaxMotorTorque,MotorSpeed;
	public bool MotorEnabled;
}

public class FSCollisionGroup : MonoBehaviour {
}

public enum CollisionGroupDef{None,Cat1}
