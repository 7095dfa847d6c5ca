using System.Collections.Generic;
using UnityEngine;

public class Motor : MonoBehaviour
{
    
    public enum PauseType{
        None,
        
        Point,

        BeginingEnd,

        Both
    }

    public enum LoopType{
        Once,
        Restart,
        PingPong,
    }

    //all points that the motor should visit
    public List<Transform> points;
    
    public float speed = 10;

    public float minDistanceToGoal = 0.01f;

    // at the current destination we want this
    int index = 0;
    
    //stores the the previous end point 
    public Transform previousDestination;

    public bool moveRotation;

    // gets the current desintation
    // throws index error if destinations is zero
    // this user should make sure there is at least 2 points
    public Transform CurrentDestination { get { return this.points[this.index]; } }

    // Start is called before the first frame update
    void Start()
    {
        Reset();
    }

    // Resets to the first point
    private void Reset()
    {
        this.index = 0;
        previousDestination = null;
        this.SnapToTransform(this.CurrentDestination);
        this.NextDestination();
    }

    // Go to the next destination
    public void NextDestination()
    {
        // Always wraps to the start, so only the restart style of looping is in effect. The enums
        // above are not read.
        index++;
        if (index >= points.Count)
        {
            index = 0;
        }

        // Each arrival starts a pause of pauseTime before the next move.
        if (pauseTime > 0)
        {
            pauseTimer = pauseTime;
        }
    }

	// teleport the motor to the transform
	protected void SnapToTransform(Transform t)
    {
        transform.position = t.position;
    }

	// move linearly toward the next destination 
	// deltaTime - the time between frames - allows for smooth movement regardless of framerate
	// returns true if at the goal
	protected bool MoveToTransform(Transform goal, float deltaTime)
    {
        transform.position = Vector3.MoveTowards(transform.position, goal.position, deltaTime * this.speed);
        // This compares squared distance, so 0.01 means a 0.1 unit distance.
        return Vector3.SqrMagnitude(transform.position - goal.position) <= minDistanceToGoal;
    }

	public float pauseTime;
	float pauseTimer = 0;

	// Update is called once per frame
	void Update()
    {
        //check if we're paused
        if (pauseTimer > 0)
        {
            pauseTimer -= Time.deltaTime;
            return;//dont do anythink while paused
        }

        if(MoveToTransform(this.CurrentDestination, Time.deltaTime))
        {
            NextDestination();
        }
    }
}
