/*
 * Draws a jagged electric bolt from intiObj to a target with a LineRenderer. StartShock sets the
 * target and starts a 0.3 s timer. While the timer runs, Update rebuilds the bolt every frame,
 * splitting one straight segment at randomly displaced midpoints for Generations rounds. Only the
 * last round's segments go to the renderer. The material is treated as a Rows by Columns sheet,
 * and each rebuild moves the texture offset to the next frame according to AnimationMode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(LineRenderer))]
public class Spark : MonoBehaviour
{

    public GameObject intiObj;

    /// <summary>
    /// 鞭炮层数(生成的线段数目：2^>层数)
    /// The bolt will be made of 2^Generations segments.
    /// </summary>
    public int Generations = 6;

    /// <summary>
    /// Bolt duration.
    /// </summary>
    float Duration = 0.3f;

    /// <summary>
    /// Factor of displacement of the bolt centre.
    /// </summary>
    float ChaosFactor = 0.15f;

    /// <summary>
    /// Frame grid of the line texture. Both values must be at least 1, since
    /// UpdateFromMaterialChange divides by them.
    /// </summary>
    public int Rows = 1, Columns = 1;

    public BoltAnim AnimationMode = BoltAnim.PongPing;

    System.Random RandomGenerator = new System.Random();

    float timer;
    LineRenderer lineRenderer;
    /// <summary>
    /// Holds every generation's segments during one build; UpdateLineRenderer clears it after
    /// drawing.
    /// </summary>
    List<KeyValuePair<Vector3, Vector3>> segments = new List<KeyValuePair<Vector3, Vector3>>();

    int startIndex, animationPingPongDirection = 1;
    Vector2 size;
    Vector2[] offsets;
    int animationOffsetIndex;
    bool orthographic = true;

    private Transform targetTransform;

    // Use this for initialization
    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.positionCount = 0;
        GetComponent<Renderer>().sortingLayerName = "Foreground";
        UpdateFromMaterialChange();
    }

    // Update is called once per frame
    void Update()
    {
        // Once the timer runs out the line is emptied, so the bolt stays hidden until StartShock
        // is called again.
        if (timer <= 0f)
        {
            lineRenderer.positionCount = 0;
            return;
        }
        Initiate();
        timer -= Time.deltaTime;
    }

    public void RandomVector(ref Vector3 start, ref Vector3 end, float offsetAmount, out Vector3 result)
    {
        if (orthographic)
        {
            Vector3 directionNormalized = (end - start).normalized;
            Vector3 side = new Vector3(-directionNormalized.y, directionNormalized.x, directionNormalized.z);
            // The sideways offset is uniform in [-offsetAmount, offsetAmount), along the direction
            // turned 90 degrees in the XY plane.
            float v = ((float)RandomGenerator.NextDouble() * offsetAmount * 2f) - offsetAmount;
            result = side * v;
        }
        else
        {
            Vector3 directionNormalized = (end - start).normalized;
            Vector3 side;
            GetPerpendicularVector(ref directionNormalized, out side);
            float factor = ((float)RandomGenerator.NextDouble() + 0.1f) * offsetAmount;
            float angle = (float)RandomGenerator.NextDouble() * 360f;
            result = (Quaternion.AngleAxis(angle, directionNormalized) * side * factor);
        }
    }

    void SelectOffsetFromAnimationMode()
    {
        int offsetIndex;
        if (AnimationMode == BoltAnim.None)
        {
            lineRenderer.material.mainTextureOffset = offsets[0];
            return;
        }
        else if (AnimationMode == BoltAnim.PongPing)
        {
            // Ping-pong bounces at both ends without repeating an end; with 4 offsets the sequence
            // is 0,1,2,3,2,1,0,1.
            offsetIndex = animationOffsetIndex;
            animationOffsetIndex += animationPingPongDirection;
            if (animationOffsetIndex >= offsets.Length)
            {
                animationOffsetIndex = offsets.Length - 2;
                animationPingPongDirection = -1;
            }
            else if (animationOffsetIndex < 0)
            {
                animationOffsetIndex = 1;
                animationPingPongDirection = 1;
            }
        }
        else if (AnimationMode == BoltAnim.Loop)
        {
            offsetIndex = animationOffsetIndex++;
            if (animationOffsetIndex >= offsets.Length)
            {
                animationOffsetIndex = 0;
            }
        }
        else
        {
            offsetIndex = RandomGenerator.Next(0, offsets.Length);
        }
        // The range check matters for tiny sheets. With a single offset the ping-pong index
        // reaches -1 and then 1, and both fall back to offsets[0].
        if (offsetIndex >= 0 && offsetIndex < offsets.Length)
        {
            lineRenderer.material.mainTextureOffset = offsets[offsetIndex];
        }
        else
        {
            lineRenderer.material.mainTextureOffset = offsets[0];
        }
    }

    void UpdateLineRenderer()
    {
        // There is one more point than segments, since the first start is written and then each
        // segment's end. With Generations 6 the list holds 127 segments, startIndex is 63, and 65
        // points are drawn.
        int segmentCount = segments.Count - startIndex + 1;
        lineRenderer.positionCount = segmentCount;
        if (segmentCount < 1)
        {
            return;
        }
        int actualSegmentCount = 0;
        lineRenderer.SetPosition(actualSegmentCount++, segments[startIndex].Key);
        for (int i = startIndex; i < segments.Count; i++)
        {
            lineRenderer.SetPosition(actualSegmentCount++, segments[i].Value);
        }
        segments.Clear();
        SelectOffsetFromAnimationMode();
    }

    public void StartShock(Transform t)
    {
        // Initiate reads targetTransform, so the first call needs a non-null target. A later null
        // keeps the previous target.
        if (t)
        {
            targetTransform = t;
        }
        timer = Duration;

        Initiate();
    }

    public void Initiate()
    {
        Vector3 start = intiObj.transform.position, end = targetTransform.position;

        startIndex = 0;
        CreateSparkEffect(start, end, Generations, Generations, 0f);
        // update line renderer
        UpdateLineRenderer();
    }

    void CreateSparkEffect(Vector3 start, Vector3 end, int generation, int totalGenerations, float offsetAmount)
    {
        // Capped at 8 rounds, which draws at most 256 segments.
        generation = Mathf.Clamp(generation, 0, 8);
        if (orthographic)
        {
            // Both ends are put on the smaller z so the bolt stays flat.
            start.z = end.z = Mathf.Min(start.z, end.z);
        }
        segments.Add(new KeyValuePair<Vector3, Vector3>(start, end));
        if (generation == 0)
        {
            return;
        }
        else
        {
            Vector3 randomVector;
            if (offsetAmount <= 0f)
            {
                // A zero offset means it is derived from the bolt length. For example, length 10
                // gives 1.5, then 0.75, then 0.375, one value per round.
                offsetAmount = (end - start).magnitude * ChaosFactor;
            }
            while (generation-- > 0)
            {
                // Each round splits only the segments added by the previous round and appends the
                // two halves. The list therefore grows to 1, 3, 7 and then 15 entries.
                int previousStartIndex = startIndex;
                startIndex = segments.Count;
                for (int i = previousStartIndex; i < startIndex; i++)
                {
                    start = segments[i].Key;
                    end = segments[i].Value;

                    Vector3 midPoint = (start + end) * 0.5f;

                    // Displace the mid point
                    RandomVector(ref start, ref end, offsetAmount, out randomVector);
                    midPoint += randomVector;
                    // add new 2 segments
                    segments.Add(new KeyValuePair<Vector3, Vector3> (start, midPoint));
                    segments.Add(new KeyValuePair<Vector3, Vector3>(midPoint, end));
                }
                // halve the distance the chaos can wiggle the mid point each time
                offsetAmount *= 0.5f;
            }
        }
    }

    public void UpdateFromMaterialChange()
    {
        // determine texture offsets from rows and columns
        size = new Vector2(1.0f / Columns, 1.0f / Rows);
        lineRenderer.material.mainTextureScale = size;
        // For example, Rows 2 and Columns 2 give scale (0.5, 0.5) and row-major offsets (0,0),
        // (0.5,0), (0,0.5), (0.5,0.5).
        offsets = new Vector2[Rows * Columns];
        for (int y = 0; y < Rows; y++)
        {
            for (int x = 0; x < Columns; x++)
            {
                offsets[x + (y * Columns)] = new Vector2((float)x / Columns, (float)y / Rows);
            }
        }
    }

    void GetPerpendicularVector(ref Vector3 directionNormalized, out Vector3 side)
    {
        // A zero direction has no defined perpendicular, so right is used instead.
        if (directionNormalized == Vector3.zero)
        {
            side = Vector3.right;
        }
        else
        {
            float x = directionNormalized.x;
            float y = directionNormalized.y;
            float z = directionNormalized.z;
            float xNorm = Mathf.Abs(x);
            float yNorm = Mathf.Abs(y);
            float zNorm = Mathf.Abs(z);

            float yComponent, zComponent, xComponent;

            // Sets two components to 1 and solves for the third so that its dot product with the
            // direction is zero. Each branch's conditions keep its divisor nonzero. For example,
            // (0.9, 0.1, 0.4) takes the last branch: z = -(0.9 + 0.1) / 0.4 = -2.5. Then (1, 1,
            // -2.5) dotted with the direction gives 0 before normalizing.
            if (xNorm >= yNorm && yNorm >= zNorm)
            {
                yComponent = 1.0f;
                zComponent = 1.0f;
                xComponent = -(y * yComponent + z * zComponent) / x;
            }
            else if (yNorm >= zNorm)
            {
                xComponent = 1.0f;
                zComponent = 1.0f;
                yComponent = -(x * xComponent + z * zComponent) / y;
            }
            else
            {
                xComponent = 1.0f;
                yComponent = 1.0f;
                zComponent = -(x * xComponent + y * yComponent) / z;
            }

            side = (new Vector3(xComponent, yComponent, zComponent)).normalized;
        }
    }

    public void SetActive(bool v)
    {
        this.gameObject.SetActive(v);
    }

}
