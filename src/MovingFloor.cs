/*
 * Moves a platform through a looping list of waypoints and keeps A* pathfinding data in step with
 * it. Each waypoint's x and y are a local position, and with useRotations its z is an angle in
 * degrees. FixedUpdate advances along the current leg with the chosen easing, records velocity,
 * and calls ToggleTargetPosition at each end to start the next leg. While moving, and only when
 * bots, enemies or decoys are in play, Update refreshes a GraphTransform from the starting
 * placement to the current one. Every scanRate seconds it also rescans the area swept since the
 * last scan.
 */
using UnityEngine;
using Pathfinding;
using System;
using Pathfinding.Util;

public class MovingFloor : MonoBehaviour
{
    public enum MovementType { linear, circular, eased, supercircular, easedsoft }

	private static float updateError = 0.25f;
	/// <summary>
	/// Seconds between graph rescans while moving.
	/// </summary>
	private static float scanRate = 0.05f;
	public int posIndex;
	public Vector3[] positionRotations;
	public bool useRotations;
	public bool counterClockwise;
	public MovementType movementType;
	public float moveDurMin = 0.5f;
	public float moveDurMax = 0.5f;
	Vector2 startPos, targetPos;
	float zPos;
	float startRot, targetRot;
	Vector2 lastPos;
	public Vector2 velocity;
	Transform tr;
	public Collider2D collider;
    public Collider2D[] childColliders;
	float scanTimer;
	Bounds newBounds;
	Bounds prevBounds;
	Bounds merged;
	Quaternion newRotation;
	Quaternion prevRotation;
	Vector3 minDiff;
	Vector3 maxDiff;
	public float movePercent;
	float moveDur;
	float newMoveDur;
	public bool isMoving;
    public GraphTransform graphTransformation { get; private set; }

    Matrix4x4 originalMatrix;

    public GraphMask graphMask;

	Vector3 originalPosition;

    Quaternion originalRotation;

    public float cellGridWidth;
    public float cellGridHeight;
    public CellManager.Cell[][] cellGrid;
	void Start()
	{
        tr = transform;
        collider = GetComponent<Collider2D>();
		zPos = tr.localPosition.z;
        isMoving = false;
		lastPos = tr.position;
		moveDur = moveDurMin;
		// A random start between -0.0375 and 0 staggers rescans across floors.
		scanTimer = UnityEngine.Random.Range(-scanRate * 0.75f, 0);
        // Starting placement. Combined with the current localToWorld matrix, it maps start-frame
        // points to where they are now.
        originalMatrix = transform.worldToLocalMatrix;
        originalPosition = transform.position;
        originalRotation = transform.rotation;
        // Forces UpdateGraphPosition to build graphTransformation now, before any movement.
        transform.hasChanged = true;
        UpdateGraphPosition();

        // Rounded cell counts: a width of 10 with a cell size of 0.5 gives 20 columns. Rows are
        // indexed [y][x].
        int cellGridHeightInt = Mathf.RoundToInt(cellGridHeight / CellManager.cellSize);
        int cellGridWidthInt = Mathf.RoundToInt(cellGridWidth / CellManager.cellSize);
        cellGrid = new CellManager.Cell[cellGridHeightInt][];
        for (int y = 0; y < cellGrid.Length; ++y)
        {
            cellGrid[y] = new CellManager.Cell[cellGridWidthInt];

            for (int x = 0; x < cellGrid[y].Length; ++x)
            {
                cellGrid[y][x] = new CellManager.Cell();
            }
        }
	}

    public void StartMoving()
    {
        ToggleTargetPosition();
    }

    void Update()
    {
        if (!isMoving)
        {
            return;
        }

        // Without any AI to path, the graph work is skipped.
        if (Singleton<SettingsManager>.Instance.numBots == 0 && Singleton<LevelManager>.Instance.numEnemies == 0 && !Singleton<GameManager>.Instance.decoysInMatch)
        {
            return;
        }

        UpdateGraphPosition();

        scanTimer += Time.deltaTime;
        if (scanTimer > scanRate)
        {
            scanTimer = 0;
            DoUpdateGraphs();
        }
    }

    void UpdateGraphPosition()
    {
        // The hasChanged flag lets frames without movement reuse the existing transform.
        if (transform.hasChanged)
        {
            graphTransformation = new GraphTransform(transform.localToWorldMatrix * originalMatrix);
            transform.hasChanged = false;
        }
    }

    public Vector3 GetInverseTransformPoint(Vector3 point)
    {
        UpdateGraphPosition();
        return graphTransformation.InverseTransform(point);
    }

    public Vector3 GetTransformPoint (Vector3 point) {
        UpdateGraphPosition();
        return graphTransformation.Transform(point);
    }

    void FixedUpdate()
    {
        if (isMoving)
        {
            if (movePercent < 1)
            {
                // Eases the duration toward the leg's random target, so speed changes are gradual.
                moveDur = Mathf.Lerp(moveDur, newMoveDur, Time.fixedDeltaTime);
                movePercent += Time.fixedDeltaTime / moveDur;
                switch (movementType)
                {
                    case MovementType.linear:
                        tr.localPosition = Vector2.Lerp(startPos, targetPos, movePercent);
                        break;
                    case MovementType.circular:
                        // Opposite curves on x and y bow the path into an arc. PosIndex parity
                        // swaps the bend on alternate legs.
                        tr.localPosition = new Vector2(Mathf.Lerp(startPos.x, targetPos.x, posIndex % 2 == 0 ? Easing.EaseIn(movePercent) : Easing.EaseOut(movePercent)),
                                                       Mathf.Lerp(startPos.y, targetPos.y, posIndex % 2 == 0 ? Easing.EaseOut(movePercent) : Easing.EaseIn(movePercent)));
                        break;
                    case MovementType.supercircular:
                        // Blends two eased paths that both pass through startPos + targetPos,
                        // weighted by SubtleOutIn.
                        float circleLerpVal = Easing.SubtleOutIn(movePercent);
                        tr.localPosition = Vector2.Lerp(new Vector2(Mathf.Lerp(startPos.x, (startPos.x + targetPos.x), Easing.EaseInOut(movePercent)),
                                                                    Mathf.Lerp(startPos.y, (startPos.y + targetPos.y), Easing.EaseInOut(movePercent))),
                                                      new Vector2(Mathf.Lerp((startPos.x + targetPos.x), targetPos.x, Easing.EaseInOut(movePercent)),
                                                                  Mathf.Lerp((startPos.y + targetPos.y), targetPos.y, Easing.EaseInOut(movePercent))),
                                                      circleLerpVal);
                        break;
                    case MovementType.eased:
                        tr.localPosition = new Vector2(Mathf.Lerp(startPos.x, targetPos.x, Easing.CubicInOut(movePercent)),
                                                      Mathf.Lerp(startPos.y, targetPos.y, Easing.EaseInOut(movePercent)));
                        break;
                    case MovementType.easedsoft:
                        tr.localPosition = new Vector2(Mathf.Lerp(startPos.x, targetPos.x, Easing.EaseInOut(movePercent)),
                                                      Mathf.Lerp(startPos.y, targetPos.y, Easing.EaseInOut(movePercent)));
                        break;
                }

                if (useRotations)
                {
                    tr.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(startRot, targetRot, movePercent));
                }
            }
            else
            {
                // Snaps exactly to the end, then starts the next leg in the same step.
                tr.localPosition = targetPos;
                if (useRotations)
                {
                    tr.localRotation = Quaternion.Euler(0, 0, targetRot);
                }
                ToggleTargetPosition();
            }

            // The Vector2 assignments above set z to 0, so the stored depth is added back.
            tr.localPosition += new Vector3(0, 0, zPos);

            // World-space velocity: 0.1 units moved in a 0.02 s step gives 5 units per second.
            velocity = ((Vector2)tr.position - lastPos) / Time.fixedDeltaTime;
            lastPos = tr.position;
        }

    }

    public void ToggleTargetPosition()
    {
        newMoveDur = UnityEngine.Random.Range(moveDurMin, moveDurMax);
        startPos = positionRotations[posIndex];
        if (useRotations)
        {
            startRot = positionRotations[posIndex].z;
        }
        // Wraps to 0 after the last waypoint, so the route loops.
        posIndex = (posIndex + 1) % positionRotations.Length;
        targetPos = positionRotations[posIndex];
        if (useRotations)
        {
            targetRot = positionRotations[posIndex].z;
            // For a target of 0 with a current angle over 180, aiming at 360 keeps the turn going
            // forward. For example, 270 to 0 becomes 270 to 360.
            if (targetRot == 0)
            {
                if (transform.localRotation.eulerAngles.z > 180)
                {
                    targetRot = 360;
                }
            }
            // Starts at the fraction of the leg already turned, so a floor resumes where it
            // stands: 90 on a 0 to 180 leg gives 0.5.
            movePercent = (transform.localRotation.eulerAngles.z - startRot) / (targetRot - startRot);
        }
        else
        {
            // Same idea by distance. After a snap the floor sits on the new startPos, so this
            // gives 0.
            movePercent = ((Vector2)tr.localPosition - startPos).magnitude / (startPos - targetPos).magnitude;
        }
        isMoving = true;
    }

    public void DoUpdateGraphs()
    {
        newBounds = collider.bounds;
        // Child colliders widen the area so attached parts are rescanned too.
        if (childColliders != null)
        {
            for (int i = 0; i < childColliders.Length; ++i)
            {
                newBounds.Encapsulate(childColliders[i].bounds);
            }
        }
        merged = newBounds;
        // Union with the last scan's bounds, so cells the floor just left are rescanned. On the
        // first call prevBounds is the default Bounds at the origin.
        merged.Encapsulate(prevBounds);

        Singleton<LevelManager>.Instance.RescanGraphArea(merged, true);

        prevBounds = newBounds;
        prevRotation = tr.localRotation;
    }

	static float BoundsVolume (Bounds b) {
		// The absolute value keeps the volume non-negative for any sign of size.
		return System.Math.Abs(b.size.x*b.size.y*b.size.z);
	}
}
