/*
 * Moves a CharacterController toward the point clicked on the A* graph's collider. Each click
 * restarts a coroutine that asks the Seeker for a path and then steers waypoint by waypoint,
 * advancing once within nextWaypointDistance of the current one.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;

public class AstarAI : MonoBehaviour {

	public Path path;
	public float nextWaypointDistance = 3;
	[SerializeField]
	private int currentWaypoint = 0;
	public float speed = 100;

	CharacterController controller;

	Seeker seeker;
	public Vector3 targetPosition;

	public void OnPathComplete (Path p) {
		Debug.Log ("Yay, we got a path back. Did it have an error? "+p.error);
		// A path that comes back with an error is ignored, and the previous path stays in use.
		if (!p.error) {
			path = p;
			//Reset the waypoint counter
			currentWaypoint = 0;
		}
	}
	
	void Start () {
		seeker = GetComponent<Seeker>();
	
		controller = GetComponent<CharacterController>();
	}

	public void Update () {
		if (Input.GetMouseButtonDown(0)) {


			Collider graphCollider = FindObjectOfType<AstarPath> ().GetComponentInChildren<Collider> ();
			RaycastHit hit;
			if(graphCollider.Raycast(
				Camera.main.ScreenPointToRay (Input.mousePosition),
				out hit,
				200)) {

				targetPosition = hit.point;
				// Cancels any walk already in progress before starting the new one.
				StopAllCoroutines();
				StartCoroutine(GoToPathIn(0));
			}

		}
	}
	
	IEnumerator GoToPathIn (float seconds) {
		
		yield return new WaitForSeconds(seconds);
		
		seeker.StartPath(transform.position, targetPosition, OnPathComplete);
		currentWaypoint = 0;
			
		while (true) {
			// path is not cleared when a new one is requested. Until the callback arrives, the
			// loop follows the last path from waypoint 0.
			if(path == null) {
				yield return null;
				continue;
			}
			
			if(currentWaypoint >= path.vectorPath.Count) {
				Debug.Log ("End Of Path Reached");
				yield return null;
				continue;
			}
			
			Vector3 dir = (path.vectorPath[currentWaypoint]-transform.position).normalized;
			// SimpleMove takes a speed per second, so the effective speed is speed × deltaTime.
			// For example, 100 at 60 fps gives about 1.67 units per second.
			dir *= speed * Time.deltaTime;
			controller.SimpleMove (dir);
			
			if (Vector3.Distance (transform.position,path.vectorPath[currentWaypoint]) < nextWaypointDistance)
			{
				currentWaypoint++;
			}

			// Ends the walk once the last waypoint has been reached.
			if(path.vectorPath.Count == currentWaypoint) {
				Debug.LogError ("path bitti ya la?");
				break;
			}
			
			
			yield return null;
		}
	}
}
