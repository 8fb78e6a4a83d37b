using UnityEngine;

public class CameraFixer : MonoBehaviour {

	public bool playing = true;

	void fixCamera(){

		// Size scales with height/width, e.g. 960/640 = 1.5 gives 111 while playing and 102
		// otherwise.
		float _scale = (float)Screen.height/(float)Screen.width;
		
		if(playing && Blackboard.playingState!=null){
			_scale*=74;
		}else{
			_scale*=68;
		}
		
		Camera _camera = Camera.mainCamera;
		_camera.orthographicSize = _scale;
		
	}
	

	// Use this for initialization
	void Start () {
		fixCamera();
	}
	
	// Update is called once per frame
	void Update () {
		fixCamera();
	}
}
