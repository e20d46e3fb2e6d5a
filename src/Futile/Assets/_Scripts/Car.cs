using UnityEngine;
public class Car : MonoBehaviour {
	public static int maxShapes=8;
	public string monicker=string.Empty;
	public float wheelChance=0.4f;
	public float mutationRate=0.05f;

	// the genes of each vertex, by the keys PlayerPrefs keeps them under: angle, magnitude,
	// wheel position (1 where the vertex has a wheel), wheel radius, red, green, blue
	private static string[] keys={"a","m","wP","wR","cR","cG","cB"};
	private float[,] genes=new float[maxShapes,7];
	private Car[] parents=new Car[2];
	private float score=0.0f;

	public float getAngle(int j){
		return genes[j,0];
	}
	public float getMag(int j){
		return genes[j,1];
	}
	public int getWheelPos(int j){
		return (int)genes[j,2];
	}
	public float getWheelRadius(int j){
		return genes[j,3];
	}
	public float getRed(int j){
		return genes[j,4];
	}
	public float getGreen(int j){
		return genes[j,5];
	}
	public float getBlue(int j){
		return genes[j,6];
	}
	public Color getColor(int j){
		return new Color(getRed(j),getGreen(j),getBlue(j));
	}
	public float HasWheel(int j){
		if(getWheelPos(j)==1){
			return getWheelRadius(j);
		}
		return -1;
	}
	public Car getParent(int i){
		return parents[i];
	}
	public void SetScore(float s){
		score=s;
	}
	public float GetScore(){
		return score;
	}

	float RandomGene(int j,int g){
		switch(g){
		case 0:
			// vertex j keeps to its own slice of the circle, so the angles rise and the fan does not fold
			return (j+Random.value)*360.0f/maxShapes;
		case 1:
			return Random.Range(1.0f,3.0f);
		case 2:
			return Random.value<wheelChance?1:0;
		case 3:
			return Random.Range(0.5f,1.5f);
		}
		return Random.value;
	}

	public void randomCar(int maxWheels){
		int wheels=0;
		for(int j=0;j<maxShapes;j++){
			for(int g=0;g<keys.Length;g++){
				genes[j,g]=RandomGene(j,g);
			}
			if(wheels>=maxWheels){
				genes[j,2]=0;
			}
			wheels+=getWheelPos(j);
		}
	}

	// each vertex's genes come from a or b, and now and then a gene mutates to a new random value
	public void MakeChild(Car a,Car b){
		parents[0]=a;
		parents[1]=b;
		for(int j=0;j<maxShapes;j++){
			Car from=Random.value<0.5f?a:b;
			for(int g=0;g<keys.Length;g++){
				genes[j,g]=from.genes[j,g];
				if(Random.value<mutationRate){
					genes[j,g]=RandomGene(j,g);
				}
			}
		}
	}

	public void GetInfo(){
		string info="Car "+monicker+" - "+score.ToString("F2")+"m";
		for(int j=0;j<maxShapes;j++){
			info+="\n"+j+":";
			for(int g=0;g<keys.Length;g++){
				info+=" "+keys[g]+"="+genes[j,g].ToString("F2");
			}
		}
		Debug.Log(info);
	}

	public void saveCar(){
		int n=PlayerPrefs.GetInt("savedCars");
		PlayerPrefs.SetString(n+"name",monicker);
		for(int j=0;j<maxShapes;j++){
			for(int g=0;g<keys.Length;g++){
				if(g==2){
					PlayerPrefs.SetInt(n+keys[g]+j,getWheelPos(j));
				}else{
					PlayerPrefs.SetFloat(n+keys[g]+j,genes[j,g]);
				}
			}
		}
		PlayerPrefs.SetInt("savedCars",n+1);
	}

	public Car[] loadCars(){
		Car[] loaded=new Car[PlayerPrefs.GetInt("savedCars")];
		for(int n=0;n<loaded.Length;n++){
			loaded[n]=gameObject.AddComponent<Car>();
			loaded[n].monicker=PlayerPrefs.GetString(n+"name");
			for(int j=0;j<maxShapes;j++){
				for(int g=0;g<keys.Length;g++){
					if(g==2){
						loaded[n].genes[j,g]=PlayerPrefs.GetInt(n+keys[g]+j);
					}else{
						loaded[n].genes[j,g]=PlayerPrefs.GetFloat(n+keys[g]+j);
					}
				}
			}
		}
		return loaded;
	}
}
