/*
 * Runs an evolutionary loop for 2D cars using Unity and Farseer physics components. It builds a
 * static track, then spawns one car at a time from a Car genome component added to this
 * GameObject, and scores each car by how far right its body travels. Update tracks progress and
 * stall time every frame and calls NextCar when a car stalls or runs out of time. After a batch of
 * eight, NextCar averages the scores, PickParents chooses three parents, and GenChildCar breeds
 * the next batch; BuildComplexCar turns the genome in carScript into physics objects. OnGUI drives
 * saving, loading and deleting cars in PlayerPrefs, switching tracks, killing the current car and
 * selecting it as a parent.
 */
using UnityEngine;
public class DebugGenShapes : MonoBehaviour {
	public Triangle[] triangles=new Triangle[8];
	/// <summary>
	/// Shared scratch array used by BuildComplexCar, BuildParentCars and DrawLoadCar: slot 2 holds
	/// a triangle's centre point and slots 0 and 1 its two outer points. GenTrack and GenTriangle
	/// declare local arrays with the same name instead.
	/// </summary>
	public GameObject[] vertices=new GameObject[3];
	public int maxWheels=4;
	/// <summary>
	/// Cars of the current generation, indexed by carCount. Its length sets the generation size and
	/// must match the cases in GenChildCar.
	/// </summary>
	public Car[] cars=new Car[8];
	/// <summary>
	/// Three breeding parents filled by PickParents. GenChildCar and CleanCars index slots 0 to 2
	/// directly, so the length has to stay 3.
	/// </summary>
	public Car[] parents=new Car[3];
	/// <summary>
	/// Cars the player tagged with the Select button; at generation end each non-null entry
	/// overwrites the parent slot with the same index.
	/// </summary>
	public Car[] selected=new Car[3];

	private bool[] deleteList=new bool[2*8];

	private float spawnTime;
	/// <summary>
	/// Overwritten every frame in Update according to the generation: 5 s, then 8 s, then 180 s
	/// from generation 2 on.
	/// </summary>
	private float roundTime=4.0f;

	public float spawnPos;

	/// <summary>
	/// Body object of the running car; the camera follows it in Update.
	/// </summary>
	private GameObject shape=null;
	/// <summary>
	/// Root object of the running car. Update only scores and times a car while this is non-null.
	/// </summary>
	public GameObject car=null;
	public GameObject[] prefabs=new GameObject[1];

	public Car[] loadedCars;

	/// <summary>
	/// Highest-scoring car seen so far. Start seeds it with the first random car so that NextCar's
	/// comparison never reads a null.
	/// </summary>
	private Car absoluteBest=null;
	/// <summary>
	/// Set once the current car has been selected, which hides the Select button; every car build
	/// clears it, so each car can be selected once.
	/// </summary>
	private bool keep=false;

	private bool showHelp=false;
	public bool showSaveScreen=false;
	public bool showLoadScreen=false;

	public FSCollisionGroup colWheels;

	/// <summary>
	/// Best first parent across all generations. It is saved at each generation end and spared by
	/// CleanCars.
	/// </summary>
	private Car bestCar;
	public Car carScript;
	private GameObject carShape=null;
	private GameObject pC=null;
	/// <summary>
	/// Furthest x position the current car has reached, in track units shown as metres.
	/// </summary>
	private float score= 0.0f;
	private float startTime;
	/// <summary>
	/// Time.time at which the current stall began; -1 after a reset.
	/// </summary>
	private float stuckTime=-1.0f;
	private bool stuck=false;
	public bool  ended=false;
	public int carCount=0,generation=0;
	private int heads=0,tails=0;
	/// <summary>
	/// While true, OnGUI shows the three track choices instead of the Change Track button.
	/// </summary>
	private bool pickTrack=false;
	public float maxStuckTime=4.0f;

	public Material mat;


	public float averageScore=0.0f;
	/// <summary>
	/// Per-generation averages, newest first, because each line is prepended.
	/// </summary>
	private string averageScoreHistory = string.Empty;
	/// <summary>
	/// Per-car scores of the running generation, newest first; cleared when a generation ends.
	/// </summary>
	private string carScoreHistory=string.Empty;
	public GUIStyle boxStyle;


	/// <summary>
	/// Creates the saved-car counter on first run so later GetInt calls and loadCars read 0.
	/// GenTrack(1) builds the default track and also the first random car, which is why carScript
	/// is ready to seed absoluteBest.
	/// </summary>
	void Start () {
		if(!PlayerPrefs.HasKey("savedCars"))PlayerPrefs.SetInt("savedCars",0);
		GenTrack (1);
		absoluteBest=carScript;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		AdMobUnityPlugin.ShowAds();
		AdMobUnityPlugin.SetBanner("SMART_BANNER");
		AdMobUnityPlugin.SetPosition("middle", "top");
	}
	
	void Update(){

		if(Input.GetKeyDown(KeyCode.Escape)){
			// press back button
			Application.Quit();
		}
		
		
		if(Random.value  < 0.1f){
			heads+=1;
			
		} else {
			tails+=1;
		}
		// Camera eases toward the car: at 60 fps the slerp factor is about 0.1, covering roughly a
		// tenth of the remaining distance each frame. z stays at -10 so the camera remains in
		// front of the 2D scene.
		if(shape!=null){
			Vector3 targetPos=new Vector3(shape.transform.position.x,shape.transform.position.y,-10.0f);
			transform.position=(Vector3.Slerp (transform.position,targetPos,(Time.deltaTime)*6.0f));		
		}

		if(Time.time- spawnTime>0.01f){
			spawnTime=Time.time;
		}
		if(car!=null){
			// The score is the world x of the car's "triangle" body child, which BuildComplexCar
			// creates under that name.
			float tempScore=car.transform.FindChild("triangle").transform.position.x;

			// A frame counts as progress only if x beats the best by more than 20 units per second
			// of frame time; at 60 fps that is about 0.33 units. Otherwise the car is marked
			// stuck, and stuckTime records only the first frame of each stall.
			if(tempScore>score+Time.deltaTime*20.0f){
				score=tempScore;
				stuck=false;
			}else {
				if(!stuck){
					stuckTime=Time.time;
				}
				stuck=true;
			}
		if(generation==0){
				roundTime=5.0f;
			}else if(generation==1){
				roundTime=8.0f;
			}else {
				roundTime=180.0f;
			}
			// Either the time since stuckTime was last set or the time since the car was built can
			// end the run.
			if(Time.time- stuckTime>maxStuckTime|| Time.time-startTime>roundTime){

				NextCar();
			}
		}
	}
	/// <summary>
	/// Ends the current run. It stores and scores carScript at slot carCount, then either builds
	/// the next car of the batch or, on the last slot, closes the generation and breeds the next
	/// one.
	/// </summary>
	void NextCar(){
		cars[carCount]=carScript;
		carScript.SetScore(score);
		if(carScript.GetScore()>absoluteBest.GetScore()){
			absoluteBest=carScript;
		}
		// Only the root object is destroyed here. The Car genome component stays on this
		// GameObject until CleanCars removes it.
		Destroy(car);
		stuck=false;
		stuckTime=-1.0f;
		carScoreHistory=("Car "+carCount+" - "+carScript.GetScore().ToString("F2")+"m\n"+carScoreHistory);
		
		// Last slot filled, so the generation ends. The average divides by the full array length;
		// for example, eight cars scoring 10 m each give 80 / 8 = 10.
		if(carCount==cars.Length-1){
			float tot=0.0f;
			for(int i=0;i<cars.Length;i++){
				if(cars[i]!=null){
					tot+=cars[i].GetScore();
				}
			}
			averageScore=tot/cars.Length;
			averageScoreHistory=("Generation: "+generation+" - "+averageScore.ToString("F2")+"\n"+averageScoreHistory);
			// PickParents must run before carCount is reset and generation incremented, because it
			// reads cars and compares scores against the old generation number.
			PickParents();
			carCount=0;
			carScoreHistory=string.Empty;
			generation++;
			GenChildCar();
		}else{
			// Generation 0 is all random cars; later generations breed. carCount rises after the
			// build, so the car built here fills slot carCount+1.
			if(generation>0){
				GenChildCar();
			}else {
				GenRandomCar(maxWheels);
			}
			carCount++;
		}
	}
	/// <summary>
	/// For each parent slot, it scans every car and keeps the highest-scoring one that is not
	/// already a parent. If that best candidate scored less than the generation number (in metres),
	/// a new random car takes its place; the scan still lets a later, higher-scoring car replace
	/// it.
	/// </summary>
	void PickParents(){
		for (int j=0; j<parents.Length;j++) {
			parents[j]=null;
			for (int i=0; i<cars.Length; i++) {
				if(cars[i]!=null && (parents[j]==null || cars[i].GetScore()>parents[j].GetScore())){
					bool notParent=true;
					for(int k=0;k<parents.Length;k++){
						if(cars[i]==parents[k]){
							notParent=false;
						}
					}
					if(notParent){
						if(cars[i].GetScore()<generation){
							// GenRandomCar also builds the random car in the scene and sets
							// carScript. GenChildCar replaces it right after PickParents returns.
							GenRandomCar(maxWheels);
							parents[j]=carScript;
						}else {
							parents[j]=cars[i];
						}
					}
				}
			}
		}
		// Clears the slots so the next generation starts empty and old genomes are referenced only
		// through parents, selected and bestCar.
		for(int i=0;i<cars.Length;i++){
			cars[i]=null;
		}
		// bestCar only advances when the new first parent beats it, and it is saved every
		// generation whether or not it changed.
		if(bestCar==null){
			bestCar=parents[0];
		}else if(parents[0].GetScore()>bestCar.GetScore()){
			bestCar=parents[0];

		}
		bestCar.GetInfo();
		bestCar.saveCar();
		// Player selections override automatic picks slot by slot and are cleared afterwards. They
		// are applied after bestCar is updated, so a selection never becomes bestCar here.
		for(int i=0;i<selected.Length;i++){
			if(selected[i]!=null){
				parents[i]=selected[i];
			}
			selected[i]=null;
		}
		CleanCars();
	}

	/// <summary>
	/// Every generated or bred car adds a Car component to this GameObject. This removes every Car
	/// component except the three parents and bestCar; selected cars survive because they were just
	/// copied into parents.
	/// </summary>
	void CleanCars(){
		Car[] cs = GetComponents<Car>(); 
		for (int i=0;i<cs.Length;i++){
			if(cs[i]!=parents[0] && cs[i]!=parents[1]&& cs[i]!=parents[2]&& cs[i]!=bestCar){
				Destroy(cs[i]);
			}
		}
	}
	void OnGUI(){
		if(car!=null){
			GUI.Label(new Rect(Screen.width*0.6f,Screen.height*0.135f,120,50),""+score.ToString("F2")+"m");	
		}
		GUI.Label(new Rect(0,Screen.height*0.135f,Screen.width/3,Screen.height),"Current Generation");
		GUI.Label(new Rect(0,Screen.height*0.168f,Screen.width/3,Screen.height),""+averageScoreHistory);
		GUI.Label(new Rect(Screen.width*0.3f,Screen.height*0.135f,Screen.width/3,Screen.height),"Previous Generations");
		GUI.Label(new Rect(Screen.width*0.3f,Screen.height*0.168f,Screen.width/3,Screen.height),""+carScoreHistory);
		if(GUI.Button(new Rect(0,Screen.height*0.5f,Screen.height*0.3f,Screen.height*0.15f),"Save Car")){
			//save
			showSaveScreen=!showSaveScreen;
			showLoadScreen=false;
			showHelp=false;
		}if(GUI.Button(new Rect(0,Screen.height*0.675f,Screen.height*0.3f,Screen.height*0.15f),"Load Car")){
			//load
			loadedCars=carScript.loadCars();
			showLoadScreen=!showLoadScreen;
			showSaveScreen=false;
			showHelp=false;

		}
		// Default, Ramp and Waves map to track numbers 1, 2 and 0. GenTrack also spawns a new
		// random car but leaves generation, carCount and the scores as they are.
		if(!pickTrack){
			if(GUI.Button(new Rect(Screen.width-Screen.height*0.3f,Screen.height*0.2f,Screen.height*0.3f,Screen.height*0.15f),"Change Track")){
				pickTrack=true;
			}
		}else {
			if(GUI.Button(new Rect(Screen.width-Screen.height*0.3f,Screen.height*0.2f,Screen.height*0.3f,Screen.height*0.15f),"Default")){
				GenTrack(1);
				pickTrack=false;
			}
			if(GUI.Button(new Rect(Screen.width-Screen.height*0.3f,Screen.height*0.35f,Screen.height*0.3f,Screen.height*0.15f),"Ramp")){
				GenTrack(2);
				pickTrack=false;
			}
			if(GUI.Button(new Rect(Screen.width-Screen.height*0.3f,Screen.height*0.5f,Screen.height*0.3f,Screen.height*0.15f),"Waves")){
				GenTrack(0);
				pickTrack=false;
			}
		}

		// Ends the current car at once through the same path as a stall or timeout, so it is
		// scored at its current distance.
		if(GUI.Button(new Rect(Screen.width-Screen.height*0.3f,Screen.height*0.675f,Screen.height*0.3f,Screen.height*0.15f),"Kill")){
			NextCar();
		}
		if(keep){
			GUI.Box(new Rect(Screen.width-Screen.height*0.3f,Screen.height*0.85f,Screen.height*0.3f,Screen.height*0.15f),"Car Selected");
		}else if(GUI.Button(new Rect(Screen.width-Screen.height*0.3f,Screen.height*0.85f,Screen.height*0.3f,Screen.height*0.15f),"Select")){
			// Puts the current car in the first empty slot. Filling the last slot also writes the
			// car into slot 0. When all slots are full, nothing is stored and keep stays false.
			for(int i=0;i<selected.Length;i++){
				if(selected[i]==null){
					selected[i]=carScript;
					if(i==selected.Length-1 && selected[i]!=null){
						selected[0]=carScript;
					}
					keep=true;
					break;
				}
			}

		}
		// Each box is drawn twice, first in red offset by 2 pixels and then in white, which gives
		// the text a drop shadow. Font sizes scale with screen height.
		if(showHelp){
			boxStyle.fontSize=Screen.height/28;
			boxStyle.normal.textColor=Color.red;
			GUI.Box(new Rect(Screen.width*0.15f+2f,Screen.height*0.1f+2f,Screen.width*0.7f,Screen.height*0.8f),"Car Evolution",boxStyle);
			boxStyle.normal.textColor=Color.white;
			GUI.Box(new Rect(Screen.width*0.15f,Screen.height*0.1f,Screen.width*0.7f,Screen.height*0.8f),"Car Evolution",boxStyle);
			boxStyle.fontSize=Screen.height/22;
			boxStyle.normal.textColor=Color.red;
			GUI.Box(new Rect(Screen.width*0.15f+2f,Screen.height*0.1f+2f,Screen.width*0.7f,Screen.height*0.8f),"\n\nWelcome to Car Evolution, this app uses the theory of evolution through mutation and selection to develop interesting 2D vehicles.\n\nIn the first round 8 random shapes will be generated with a random chance of wheel generation.\n\nThe 3 vehicles which make it the furthest are then \"mated\" in the following round, mixing the genes of the most successful vehicles should over time lead to more and more specialized creations.\n\nTo guaruntee a cars selection in the next round, press the \"SELECT\" button -->",boxStyle);
			boxStyle.normal.textColor=Color.white;
			GUI.Box(new Rect(Screen.width*0.15f,Screen.height*0.1f,Screen.width*0.7f,Screen.height*0.8f),"\n\nWelcome to Car Evolution, this app uses the theory of evolution through mutation and selection to develop interesting 2D vehicles.\n\nIn the first round 8 random shapes will be generated with a random chance of wheel generation.\n\nThe 3 vehicles which make it the furthest are then \"mated\" in the following round, mixing the genes of the most successful vehicles should over time lead to more and more specialized creations.\n\nTo guaruntee a cars selection in the next round, press the \"SELECT\" button -->",boxStyle);
		}
			
		if(GUI.Button(new Rect(0,Screen.height*0.85f,Screen.height*0.3f,Screen.height*0.15f),"Help")){
			showHelp=!showHelp;
			showLoadScreen=false;
			showSaveScreen=false;
		}
		
		if(showSaveScreen){
			GUI.Box(new Rect(Screen.height*0.3f,Screen.height*0.1f,Screen.width-Screen.height*0.6f,Screen.height*0.8f),"SAVE");
			GUI.Label(new Rect(Screen.width/2-Screen.width*0.2f,(Screen.height*0.1f)+Screen.height*0.2f,Screen.width*0.4f,Screen.height*0.2f),"Enter Name:");
			// The text field edits the current car's name directly and is limited to 25
			// characters.
			carScript.monicker=GUI.TextField(new Rect(Screen.width/2-Screen.width*0.2f,(Screen.height*0.15f)+Screen.height*0.2f,Screen.width*0.4f,Screen.height*0.2f),carScript.monicker,25);
			if(GUI.Button(new Rect(Screen.width/2-Screen.width*0.2f,(Screen.height*0.15f)+Screen.height*0.4f,Screen.width*0.4f,Screen.height*0.2f),"SAVE")){
				// An empty name is replaced before saving, so no saved entry shows a blank button
				// on the load screen.
				if(carScript.monicker.Equals(string.Empty))carScript.monicker="Unnamed";
				carScript.saveCar();
				showSaveScreen=false;
			}
			if(GUI.Button(new Rect(Screen.width-Screen.height*0.5f,Screen.height*0.1f,Screen.height*0.2f,Screen.height*0.2f),"X")){
				showSaveScreen=false;
			}
		}
		if(showLoadScreen){
			GUI.Box(new Rect(Screen.height*0.3f,Screen.height*0.1f,Screen.width-Screen.height*0.6f,Screen.height*0.8f),"LOAD");
			// Inside the group, rectangles are relative to the dialog, so row i sits 0.15 + 0.2·i
			// screen heights below its top. Its delete button is placed just right of the name
			// button.
			GUI.BeginGroup (new Rect (Screen.height*0.3f,Screen.height*0.1f,Screen.width-Screen.height*0.6f,Screen.height*0.8f));
		
			for(int i=0;i<loadedCars.Length;i++){
				if(GUI.Button(new Rect(0,Screen.height*0.15f+i*Screen.height*0.2f,Screen.width*0.3f,Screen.height*0.2f),loadedCars[i].monicker)){
					showLoadScreen=false;
					// Loading makes the saved car the running genome and rebuilds it. The car is
					// later scored into the current generation slot like any other.
					carScript=loadedCars[i];
					LoadCar();
					foreach (GameObject go in GameObject.FindGameObjectsWithTag("LoadDisplay")){
						Destroy(go);
					}
				}
				if(GUI.Button(new Rect (Screen.width*0.3f, Screen.height*0.15f+i*Screen.height*0.2f, Screen.height*0.075f, Screen.height*0.075f),"X")){
					deleteSavedCars(i);
				}
			}
			GUI.EndGroup();
		}


		// While a dialog is open, physics and Time.time run at 1% speed. This nearly freezes the
		// running car and also stretches its stall and round timers.
		if (showLoadScreen || showSaveScreen) {

			Time.timeScale=0.01f;
				}
				else 
					Time.timeScale = 1;
	}

	/// <summary>
	/// Deletes saved entry y by rewriting every later entry one index lower. For example, with 3
	/// saved cars and y = 1, entry 0 stays at 0, entry 1 is skipped and entry 2 is written to 1;
	/// the count then becomes 2.
	/// </summary>
	public void deleteSavedCars(int y){
		int savedCars=PlayerPrefs.GetInt("savedCars");
		// Reloading first makes loadedCars match the stored order, so index x here is the same
		// entry as PlayerPrefs index x.
		loadedCars=carScript.loadCars();
		Debug.Log(savedCars);
		int skips=0;
		for(int x=0;x<savedCars;x++){

			if(x==y){
				skips++;
				Debug.Log("skip "+y);

			}else{
				Debug.Log("x="+x+"  skip="+skips+"   x-skip="+(x-skips));
				// Keys are the entry index followed by a field tag, plus the shape index for
				// per-shape values (for example index, "a", shape). These must match the keys Car
				// uses when it saves and loads.
				PlayerPrefs.SetString((x-skips)+"name",loadedCars[x].monicker);
				for(int j=0;j<Car.maxShapes;j++){
					PlayerPrefs.SetFloat((x-skips)+"a"+j,loadedCars[x].getAngle(j));
					PlayerPrefs.SetFloat((x-skips)+"m"+j,loadedCars[x].getMag(j));
					PlayerPrefs.SetInt((x-skips)+"wP"+j,loadedCars[x].getWheelPos(j));
					PlayerPrefs.SetFloat((x-skips)+"wR"+j,loadedCars[x].getWheelRadius(j));
					PlayerPrefs.SetFloat((x-skips)+"cR"+j,loadedCars[x].getRed(j));
					PlayerPrefs.SetFloat((x-skips)+"cG"+j,loadedCars[x].getGreen(j));
					PlayerPrefs.SetFloat((x-skips)+"cB"+j,loadedCars[x].getBlue(j));
				}
			}



		}
		// Keys for the old last index stay in PlayerPrefs, but they lie beyond the new count.
		savedCars-=1;
		PlayerPrefs.SetInt("savedCars",savedCars);
		loadedCars=carScript.loadCars();
	}

	/// <summary>
	/// Adds a fresh Car genome to this GameObject and breeds it from two parents. The pair cycles
	/// with carCount through (0,1), (0,2), (1,2). It then builds the physics car and resets the
	/// distance score.
	/// </summary>
	void GenChildCar(){
		carScript=gameObject.AddComponent<Car>();
		switch(carCount){
		case 0:
			carScript.MakeChild(parents[0],parents[1]);
			break;
		case 1:
			carScript.MakeChild(parents[0],parents[2]);
			break;
		case 2:
			carScript.MakeChild(parents[1],parents[2]);
			break;
		case 3:
			carScript.MakeChild(parents[0],parents[1]);
			break;
		case 4:
			carScript.MakeChild(parents[0],parents[2]);
			break;
		case 5:
			carScript.MakeChild(parents[1],parents[2]);
			break;
		case 6:
			carScript.MakeChild(parents[0],parents[1]);
			break;
		case 7:
			carScript.MakeChild(parents[0],parents[2]);
			break;
		}
		BuildComplexCar();
		score=0;
	}

	/// <summary>
	/// The parameter shadows the field of the same name; callers pass the field.
	/// </summary>
	void GenRandomCar(int maxWheels){
		carScript=gameObject.AddComponent<Car>();
		carScript.randomCar(maxWheels);
		BuildComplexCar();
		score=0;
	}

	void SaveBestCar(){
		bestCar.saveCar();
	}

	/// <summary>
	/// Rebuilds the car from carScript without touching generation, carCount or the recorded
	/// scores. Clearing the stall state keeps the old stall timer from ending the loaded car at
	/// once.
	/// </summary>
	void LoadCar(){
		if(car!=null){
			Destroy(car);
		}
		stuck=false;
		stuckTime=-1.0f;
		BuildComplexCar();
	}

	/// <summary>
	/// Replaces the track with 256 chained quads, each one 20 units long and 1 unit thick. Each
	/// quad starts at the previous quad's far edge, and trackNo decides how the heading changes
	/// from one segment to the next.
	/// </summary>
	void GenTrack(int trackNo){
		// The old track is found by name, so the root object must keep the name "track".
		Destroy(GameObject.Find("track"));
		GameObject board=new GameObject("track");
		GameObject rect=new GameObject ("rect");
		rect.transform.localPosition=new Vector3(0,0,0);
		rect.transform.parent=board.transform;
		FSBodyComponent trackBody = rect.AddComponent<FSBodyComponent>();
		trackBody.Type = FarseerPhysics.Dynamics.BodyType.Static;
		
		GameObject shapes=new GameObject("shapes");
		shapes.transform.parent=rect.transform;
		shapes.transform.localPosition=new Vector3(0,0,0);
		
		GameObject tri;
		GameObject[] vertices=new GameObject[4];
		Vector3[] lastPoints=new Vector3[2];

		// Start of the track's upper edge. The lower-edge point is recomputed at the start of each
		// segment, so its initial value here is never used.
		lastPoints[0]=new Vector3(-15,-7,0);
		lastPoints[1]=new Vector3(-15,-9,0);

		// horizontal movement
		float currentDirection=0;
		float hMag=20.0f;
		for(int i=0;i<256;i++){
			tri=new GameObject("tri");
			tri.transform.parent=shapes.transform;
			tri.transform.localPosition=new Vector3(0,0,0);
			for(int j=0;j<vertices.Length;j++){
				vertices[j]=new GameObject("p"+j);
				vertices[j].transform.parent=tri.transform;
			}
			vertices[0].transform.localPosition=lastPoints[0];

			// Lower edge: one unit along heading + 270 degrees, which is perpendicular below the
			// heading. Far edge: hMag along the heading. At heading 0 the first quad is (-15,-7),
			// (-15,-8), (5,-8), (5,-7).
			lastPoints[1]=new Vector3(lastPoints[0].x+GetXYDirection((currentDirection+270),1).x,lastPoints[0].y+GetXYDirection((currentDirection+270),1).y,0);
			vertices[1].transform.localPosition=lastPoints[1];
			vertices[2].transform.localPosition=new Vector3(lastPoints[1].x+GetXYDirection(currentDirection,hMag).x,(lastPoints[1].y+GetXYDirection(currentDirection,hMag).y),0);
			vertices[3].transform.localPosition=new Vector3(lastPoints[0].x+GetXYDirection(currentDirection,hMag).x,(lastPoints[0].y+GetXYDirection(currentDirection,hMag).y),0);
			
			lastPoints[1]=vertices[2].transform.localPosition;
			lastPoints[0]=vertices[3].transform.localPosition;
			switch(trackNo){
			// Ramp: the heading rises 1.5 degrees per segment and is held at 85 degrees from the
			// 57th segment on.
			case 2:
				currentDirection+=1.5f;
				if(currentDirection>85){
					currentDirection=85;
				}

			break;
			case 0:
				
				// Waves: integer division makes the turn grow by 1 degree every 7 segments. The
				// sign flips after the first 4 segments and then every 12, so the hills steepen
				// along the track; segments from 252 on go straight.
				float turn=(i/7);
				if (i<4){
					currentDirection+=turn;	
				}else if(i<12){
					currentDirection-=turn;
				}else if(i<24){
					currentDirection+=turn;
				}else if(i<36){
					currentDirection-=turn;
				}else if(i<48){
					currentDirection+=turn;
				}else if(i<60){
					currentDirection-=turn;
				}else if(i<72){
					currentDirection+=turn;
				}else if(i<84){
					currentDirection-=turn;
				}else if(i<96){
					currentDirection+=turn;
				}else if(i<108){
					currentDirection-=turn;
				}else if(i<120){
					currentDirection+=turn;
				}else if(i<132){
					currentDirection-=turn;
				}else if(i<144){
					currentDirection+=turn;
				}else if(i<156){
					currentDirection-=turn;
				}else if(i<168){
					currentDirection+=turn;
				}else if(i<180){
					currentDirection-=turn;
				}else if(i<192){
					currentDirection+=turn;
				}else if(i<204){
					currentDirection-=turn;
				}else if(i<216){
					currentDirection+=turn;
				}else if(i<228){
					currentDirection-=turn;
				}else if(i<240){
					currentDirection+=turn;
				}else if(i<252){
					currentDirection-=turn;
				}
			break;
			case 1:
				// Rough track: r climbs 1, 3, 5 and so on up to 15, rising every 30 segments. Even
				// segments reset the heading to a random integer in [-5r, 5r); odd segments add
				// another such offset. With r = 1 the heading ranges from -5 to 4 degrees.
				int r=0;
				if(i<2*15){
					r=1;
				}else if(i<4*15){
					r=3;
				}else if(i<6*15){
					r=5;
				}else if(i<8*15){
					r=7;
				}else if(i<10*15){
					r=9;
				}else if(i<12*15){
					r=11;
				}else if(i<14*15){
					r=13;
				}else if(i<16*15){
					r=15;
				}
			
				if(i%2==0){
					currentDirection=Random.Range(-5*r,5*r);
				}else{
					currentDirection+=Random.Range(-5*r,5*r);
				}
				break;
			}
			
			tri.gameObject.AddComponent("MeshFilter");
			tri.gameObject.AddComponent("MeshRenderer");
			
			Mesh mesh=tri.GetComponent<MeshFilter>().mesh;
			mesh.Clear();
			
			// World positions work as mesh coordinates here because the track root and its
			// children sit at the origin. The index pairs 0,1,2 and 2,3,0 split the quad into two
			// triangles.
			mesh.vertices = new Vector3[] {vertices[3].transform.position, vertices[2].transform.position, vertices[1].transform.position,vertices[0].transform.position};
			mesh.uv = new Vector2[] {
				new Vector2 (0, 0),
				new Vector2 (0, 1),
				new Vector2(1, 0),
				new Vector2(1,0)
			};
			mesh.triangles = new int[] {0, 1, 2,2,3,0};
			mesh.RecalculateNormals ();
		
			tri.renderer.material=mat;
			tri.renderer.material.color=Color.grey;
			tri.AddComponent<FSShapeComponent>();
			tri.GetComponent<FSShapeComponent>().Friction = 1.5f;
			tri.GetComponent<FSShapeComponent>().Density = 5;
			tri.GetComponent<FSShapeComponent>().UseUnityCollider = false;
			// The collider uses all four vertex transforms as one polygon on the static track
			// body.
			tri.GetComponent<FSShapeComponent>().PolygonPoints=new Transform[vertices.Length];
			for(int j=0;j<vertices.Length;j++){
				tri.GetComponent<FSShapeComponent>().PolygonPoints[j]=vertices[j].transform;
			}
		}
		// Every track build, including a track change, starts a new random car.
		GenRandomCar(maxWheels);
	}

	/// <summary>
	/// Builds a static preview, tagged LoadDisplay, of a saved car at the viewport coordinate of
	/// screen point (1,1) taken as a world position. Because p only takes the value 0, it draws
	/// loadedCars[0].
	/// </summary>
	void DrawLoadCar(int n ){
		Vector3 v = Camera.main.ScreenToViewportPoint(new Vector3 (1,1,0));
		GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		cube.transform.position=v;
		keep=false;
		for(int p=0;p<1;p++){
			GameObject loadDisplay=new GameObject("loadDisplay"+n);
			loadDisplay.tag="LoadDisplay";
			loadDisplay.transform.position=v;
			
			GameObject tri=new GameObject("triangle");
			tri.transform.parent=loadDisplay.transform;
			tri.transform.localPosition=new Vector3(0,0,0);
			
			GameObject shapes=new GameObject("shapes");
			shapes.transform.parent=tri.transform;
			shapes.transform.localPosition=new Vector3(0,0,0);
			GameObject s;
			for (int i=0; i<Car.maxShapes; i++) {
				s=new GameObject("tri"+i);
				s.transform.parent=shapes.transform;
				s.transform.localPosition=new Vector3(0,0,0);
				
				vertices[2]=new GameObject("c");
				vertices[2].transform.parent=s.transform;
				vertices[2].transform.localPosition=new Vector3(0,0,0);
				
				for(int j=0;j<2;j++){
					vertices[j]=new GameObject("p"+j);
					vertices[j].transform.parent=s.transform;
					// Wrap-around: the last fan triangle uses point 0 as its second outer point,
					// closing the body.
					if(i+j>Car.maxShapes-1){
						vertices[j].transform.localPosition=new Vector3(GetXYDirection(loadedCars[p].getAngle(0),loadedCars[p].getMag(0)).x,(GetXYDirection(loadedCars[p].getAngle(0),loadedCars[p].getMag(0)).y),0);
					}else {
						vertices[j].transform.localPosition=new Vector3(GetXYDirection(loadedCars[p].getAngle(i+j),loadedCars[p].getMag(i+j)).x,(GetXYDirection(loadedCars[p].getAngle(i+j),loadedCars[p].getMag(i+j)).y),0);
					}
				}
				s.gameObject.AddComponent("MeshFilter");
				s.gameObject.AddComponent("MeshRenderer");
				
				Mesh mesh=s.GetComponent<MeshFilter>().mesh;
				mesh.Clear();
				
				mesh.vertices = new Vector3[] {vertices[2].transform.position, vertices[1].transform.position, vertices[0].transform.position};
				mesh.uv = new Vector2[] {
					new Vector2 (0, 0),
					new Vector2 (0, 1),
					new Vector2 (1, 1)
				};
				mesh.triangles = new int[] {0, 1, 2};
				mesh.RecalculateNormals ();
				
				s.renderer.material=mat;
				s.renderer.material.color=loadedCars[p].getColor(i);


				if(loadedCars[p].HasWheel(i)!=-1){
					// The preview's "triangle" has no body component, so CreateParentWheel
					// receives a null body; that method uses no physics.
					CreateParentWheel(GetXYDirection(loadedCars[p].getAngle(i),loadedCars[p].getMag(i)),loadedCars[p].HasWheel(i),tri.GetComponent<FSBodyComponent>(),loadDisplay);
				}
			}
		}
	}
	/// <summary>
	/// Draws the first two parents of carScript as static previews at x = -10 and x = 10, y = 6,
	/// each with an Apoptosis component. The previews carry no physics components.
	/// </summary>
	void BuildParentCars(){
		
		keep=false;
			for(int p=0;p<2;p++){
				Debug.Log("Building parent car");
				GameObject parentDisplay=new GameObject("parent");
				parentDisplay.tag="ParentCar";
				parentDisplay.transform.position=new Vector3(-10+20*p,6,0);
				parentDisplay.AddComponent<Apoptosis>();
				GameObject tri=new GameObject("triangle");
				tri.transform.parent=parentDisplay.transform;
				tri.transform.localPosition=new Vector3(0,0,0);
				
				GameObject shapes=new GameObject("shapes");
				shapes.transform.parent=tri.transform;
				shapes.transform.localPosition=new Vector3(0,0,0);
				GameObject s;
				for (int i=0; i<Car.maxShapes; i++) {
					s=new GameObject("tri"+i);
					s.transform.parent=shapes.transform;
					s.transform.localPosition=new Vector3(0,0,0);
					
					vertices[2]=new GameObject("c");
					vertices[2].transform.parent=s.transform;
					vertices[2].transform.localPosition=new Vector3(0,0,0);
					
					for(int j=0;j<2;j++){
						vertices[j]=new GameObject("p"+j);
						vertices[j].transform.parent=s.transform;
						if(i+j>Car.maxShapes-1){
							vertices[j].transform.localPosition=new Vector3(GetXYDirection(carScript.getParent(p).getAngle(0),carScript.getParent(p).getMag(0)).x,(GetXYDirection(carScript.getParent(p).getAngle(0),carScript.getParent(p).getMag(0)).y),0);
						}else {
							vertices[j].transform.localPosition=new Vector3(GetXYDirection(carScript.getParent(p).getAngle(i+j),carScript.getParent(p).getMag(i+j)).x,(GetXYDirection(carScript.getParent(p).getAngle(i+j),carScript.getParent(p).getMag(i+j)).y),0);
						}
					}
					s.gameObject.AddComponent("MeshFilter");
					s.gameObject.AddComponent("MeshRenderer");
					
					Mesh mesh=s.GetComponent<MeshFilter>().mesh;
					mesh.Clear();
					
					mesh.vertices = new Vector3[] {vertices[2].transform.position, vertices[1].transform.position, vertices[0].transform.position};
					mesh.uv = new Vector2[] {
						new Vector2 (0, 0),
						new Vector2 (0, 1),
						new Vector2 (1, 1)
					};
					mesh.triangles = new int[] {0, 1, 2};
					mesh.RecalculateNormals ();
					
					s.renderer.material=mat;
					s.renderer.material.color=carScript.getParent(p).getColor(i);
					if(carScript.getParent(p).HasWheel(i)!=-1){
						CreateParentWheel(GetXYDirection(carScript.getParent(p).getAngle(i),carScript.getParent(p).getMag(i)),carScript.getParent(p).HasWheel(i),tri.GetComponent<FSBodyComponent>(),parentDisplay);
					}
				}
			
			Debug.Log("Built Parent");
		}
		
	}


	/// <summary>
	/// Turns carScript into a physics car: one body holding a fan of Car.maxShapes triangles around
	/// the origin, with triangle i spanning points i and i+1. A wheel is added wherever the genome
	/// has one, and the round timer restarts.
	/// </summary>
	void BuildComplexCar(){
		if(carScript.getParent(0)!=null){
			BuildParentCars();
		}
		keep=false;
		// Removes every object tagged Car. This clears leftovers even when the car field no longer
		// refers to them.
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Car")){
			Destroy(go);
		}
		car=new GameObject ("car");
		car.tag="Car";
		car.transform.position=new Vector3(0,0,0);
		
		// Update finds this body by the name "triangle" for scoring, and the camera follows it.
		shape=new GameObject("triangle");
		shape.transform.position=new Vector3(0,0,0);
		shape.transform.parent=car.transform;
		shape.AddComponent<FSBodyComponent>();
		
		GameObject shapes=new GameObject("shapes");
		shapes.transform.parent=shape.transform;
		shapes.transform.localPosition=new Vector3(0,0,0);
		GameObject s;
		for (int i=0; i<Car.maxShapes; i++) {
			s=new GameObject("tri"+i);
			s.transform.parent=shapes.transform;
			s.transform.localPosition=new Vector3(0,0,0);
			
			vertices[2]=new GameObject("c");
			vertices[2].transform.parent=s.transform;
			vertices[2].transform.localPosition=new Vector3(0,0,0);
			
			for(int j=0;j<2;j++){
				vertices[j]=new GameObject("p"+j);
				vertices[j].transform.parent=s.transform;
				// The last triangle, i = maxShapes-1, takes point 0 as its second outer point, so
				// the fan closes back on its first edge.
				if(i+j>Car.maxShapes-1){
					vertices[j].transform.localPosition=new Vector3(GetXYDirection(carScript.getAngle(0),carScript.getMag(0)).x,(GetXYDirection(carScript.getAngle(0),carScript.getMag(0)).y),0);
				}else {
					vertices[j].transform.localPosition=new Vector3(GetXYDirection(carScript.getAngle(i+j),carScript.getMag(i+j)).x,(GetXYDirection(carScript.getAngle(i+j),carScript.getMag(i+j)).y),0);
				}
			}

			s.AddComponent<FSShapeComponent>();
			s.GetComponent<FSShapeComponent>().Friction = 1.5f;
			s.GetComponent<FSShapeComponent>().Density = 5;
			s.GetComponent<FSShapeComponent>().UseUnityCollider = false;
			// Polygon order is p0, p1, centre. The mesh below lists the same three points in
			// reverse order.
			s.GetComponent<FSShapeComponent>().PolygonPoints=new Transform[3];
			for(int j=0;j<3;j++){
				s.GetComponent<FSShapeComponent>().PolygonPoints[j]=vertices[j].transform;
			}
			
			s.gameObject.AddComponent("MeshFilter");
			s.gameObject.AddComponent("MeshRenderer");
			
			Mesh mesh=s.GetComponent<MeshFilter>().mesh;
			mesh.Clear();
			
			mesh.vertices = new Vector3[] {vertices[2].transform.position, vertices[1].transform.position, vertices[0].transform.position};
			mesh.uv = new Vector2[] {
				new Vector2 (0, 0),
				new Vector2 (0, 1),
				new Vector2 (1, 1)
			};
			mesh.triangles = new int[] {0, 1, 2};
			mesh.RecalculateNormals ();
			
			s.renderer.material=mat;
			s.renderer.material.color=carScript.getColor(i);
			// HasWheel returns -1 for no wheel; otherwise it returns the wheel radius, which is
			// passed to CreateWheel.
			if(carScript.HasWheel(i)>-0.5f){
				CreateWheel(GetXYDirection(carScript.getAngle(i),carScript.getMag(i)),carScript.HasWheel(i),shape.GetComponent<FSBodyComponent>(),car);
			}
		}
		startTime=Time.time;
	}
	
	/// <summary>
	/// Adds a motor-driven wheel at pos relative to the vehicle, jointed to body. Radii below 0.1
	/// are skipped. A hidden sphere carries the physics, and a scaled prefab gives the visible
	/// wheel.
	/// </summary>
	void CreateWheel(Vector2 pos, float radius, FSBodyComponent body,GameObject vehicle){
		if(radius<0.1f) return;
		GameObject o=GameObject.CreatePrimitive(PrimitiveType.Sphere);
		o.renderer.enabled=false;
		o.transform.parent=vehicle.transform;
		// The vehicle's own position is added on top of the local offset; BuildComplexCar places
		// its car at the origin, so only the offset matters there.
		o.transform.localPosition=new Vector3(vehicle.transform.position.x+pos.x,vehicle.transform.position.y+pos.y,0);
	
		o.transform.localScale=new Vector3(radius,radius,radius);
		o.AddComponent<FSBodyComponent>();
		o.AddComponent<FSShapeComponent>();
		o.GetComponent<FSShapeComponent>().SType=(FarseerPhysics.Collision.Shapes.ShapeType.Circle);
		o.GetComponent<FSShapeComponent>().Density=5;
		// Wheels use the colWheels collision group and category 1 filter, which controls which
		// other shapes they collide with.
		o.GetComponent<FSShapeComponent>().CollisionFilter=CollisionGroupDef.Cat1;
		o.GetComponent<FSShapeComponent>().CollisionGroup=colWheels;
		o.AddComponent<FSRevoluteJointComponent>();
		o.GetComponent<FSRevoluteJointComponent>().BodyA=body;
		o.GetComponent<FSRevoluteJointComponent>().BodyB=o.GetComponent<FSBodyComponent>();
		o.GetComponent<FSRevoluteJointComponent>().MaxMotorTorque=4000;
		// A negative motor speed spins the wheel clockwise, which rolls the car toward +x, the
		// direction the score measures.
		o.GetComponent<FSRevoluteJointComponent>().MotorSpeed=-40;
		o.GetComponent<FSRevoluteJointComponent>().MotorEnabled=true;
		GameObject o2=Instantiate(prefabs[0],o.transform.position,Quaternion.Euler(new Vector3(0,90,-90))) as GameObject;
		o2.transform.parent=o.transform;
		o2.transform.localScale=new Vector3(0.1f,0.1f,0.1f);
	}

	/// <summary>
	/// Visual-only wheel for the static previews. It adds no body, shape or joint, so body goes
	/// unread.
	/// </summary>
	void CreateParentWheel(Vector2 pos, float radius, FSBodyComponent body,GameObject vehicle){
		GameObject o=GameObject.CreatePrimitive(PrimitiveType.Sphere);
		o.renderer.enabled=false;
		o.transform.parent=vehicle.transform;
		o.transform.localPosition=new Vector3(vehicle.transform.position.x+pos.x,vehicle.transform.position.y+pos.y,0);
		
		o.transform.localScale=new Vector3(radius,radius,radius);
		GameObject o2=Instantiate(prefabs[0],o.transform.position,Quaternion.Euler(new Vector3(0,90,-90))) as GameObject;
		o2.transform.parent=o.transform;
		o2.transform.localScale=new Vector3(0.1f,0.1f,0.1f);
	}
	
	
	/// <summary>
	/// Converts degrees and a length into a vector. For example, angle 90 and magnitude 2 give
	/// about (0, 2).
	/// </summary>
	Vector2 GetXYDirection(float angle, float magnitude){
		angle*=Mathf.Deg2Rad;
		return new Vector2(Mathf.Cos(angle),Mathf.Sin(angle))*magnitude;
	}
	
	/// <summary>
	/// Builds a single-triangle body under car from two polar points, plus a LineRenderer with 4
	/// vertices. It registers a Triangle component on this GameObject that holds the body and the
	/// three point transforms. The car field must be non-null before this is called.
	/// </summary>
	Triangle GenTriangle(float angle0,float mag0,float angle1,float mag1){
		GameObject tri=new GameObject("triangle");
		tri.transform.position=new Vector3(0,0,0);
		tri.transform.parent=car.transform;
		
		tri.AddComponent<FSBodyComponent>();
		
		GameObject shapes=new GameObject("shapes");
		shapes.transform.parent=tri.transform;
		shapes.transform.localPosition=new Vector3(0,0,0);
		
		GameObject s=new GameObject("tri");
		s.transform.parent=shapes.transform;
		s.transform.localPosition=new Vector3(0,0,0);
		
		GameObject[] vertices=new GameObject[3];
		vertices[0]=new GameObject("p0");
		vertices[0].transform.parent=s.transform;
		vertices[0].transform.localPosition=new Vector3(0,0,0);
		
		vertices[1]=new GameObject("p1");
		vertices[1].transform.parent=s.transform;
		vertices[1].transform.localPosition=new Vector3(GetXYDirection(angle0,mag0).x,(GetXYDirection(angle0,mag0).y),0);
		
		
		vertices[2]=new GameObject("p2");
		vertices[2].transform.parent=s.transform;
		vertices[2].transform.localPosition=new Vector3(GetXYDirection(angle1,mag1).x,(GetXYDirection(angle1,mag1).y),0);
		
		
		s.AddComponent<FSShapeComponent>();
		s.GetComponent<FSShapeComponent>().Density=5;
		s.GetComponent<FSShapeComponent>().UseUnityCollider = false;
		s.GetComponent<FSShapeComponent>().PolygonPoints=new Transform[3];
		for(int j=0;j<3;j++){
			s.GetComponent<FSShapeComponent>().PolygonPoints[j]=vertices[j].transform;
		}
		
		s.AddComponent<LineRenderer>();
		s.GetComponent<LineRenderer>().SetVertexCount(4);
		s.GetComponent<LineRenderer>().SetWidth(0.2f,0.2f);
		
		Triangle triangleScript=gameObject.AddComponent<Triangle>();
		triangleScript.setFSBody(tri.GetComponent<FSBodyComponent>());
		triangleScript.setp0(vertices[0].transform);
		triangleScript.setp1(vertices[1].transform);
		triangleScript.setp2(vertices[2].transform);
		return triangleScript;
	}
}
