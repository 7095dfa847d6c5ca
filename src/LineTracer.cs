using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineTracer : MonoBehaviour
{

    public TraceMode traceMode = TraceMode.Time;
    public float traceModeValue = 1f; // time in seconds OR distance between points
    public int tracesPerValue = 16; // positions in line renderer

    // calculated field
    public float pointGatherFreq;

    // gather all positions which trim the last position based on line renderer position count
    Queue<Vector3> positions = new Queue<Vector3>();

    public float totalPoints;

    public enum TraceMode
    {
        Time,
        Distance
    }

    float freqCounter;
    LineRenderer lr;
    Vector3 lastPosition;

    void Start()
    {
        lr = GetComponent<LineRenderer>();
        lastPosition = transform.position;
    }

    void Update()
    {
        // Defaults give 1 second / 16 = one point every 0.0625 seconds.
        pointGatherFreq = traceModeValue / tracesPerValue;

        if (tracesPerValue != lr.positionCount)
        {
            lr.positionCount = tracesPerValue;

            // reset positions
            while (positions.Count < lr.positionCount)
            {
                // New vertices start on the object itself; a smaller count is trimmed only when
                // the next point is added.
                positions.Enqueue(gameObject.transform.position);
            }
        }

        // calculate freqCounter
        if (traceMode == TraceMode.Time)
        {
            freqCounter += Time.deltaTime;
        }
        else if (traceMode == TraceMode.Distance)
        {
            freqCounter += Vector3.Distance(lastPosition, transform.position);
            lastPosition = transform.position;
        }

        // add a point when met with criteria
        if (freqCounter >= pointGatherFreq)
        {
            positions.Enqueue(gameObject.transform.position);

            // Dropping the oldest keeps the array length equal to positionCount.
            while (positions.Count > lr.positionCount)
            {
                positions.Dequeue();
            }
            lr.SetPositions(positions.ToArray());
            // Overshoot past the interval is discarded, not carried over.
            freqCounter = 0;
        }
    }
}
