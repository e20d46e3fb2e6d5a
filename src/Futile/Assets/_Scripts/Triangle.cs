/*
 * Stores a FSBodyComponent and three Transforms, each handed in through its own setter.
 */
using UnityEngine;
public class Triangle : MonoBehaviour {
	private FSBodyComponent body;
	private Transform p0,p1,p2;

	public void setFSBody(FSBodyComponent b){
		body=b;
	}
	public void setp0(Transform p){
		p0=p;
	}
	public void setp1(Transform p){
		p1=p;
	}
	public void setp2(Transform p){
		p2=p;
	}
}
