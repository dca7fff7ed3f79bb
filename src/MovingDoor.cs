/*
 * Slides a door along its local z between openZ and closedZ and keeps collision, rendering and
 * pathfinding in step. ToggleTargetPosition picks the next direction and arms the move, and
 * FixedUpdate advances it on an ease-in curve. When the door's z minus its renderer's z extent
 * crosses zero, FixedUpdate switches the collider and renderer and asks LevelManager to refresh
 * obstacles and rescan the door's bounds. An activating actor also triggers a short flash in that
 * actor's character color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class MovingDoor : MonoBehaviour
{
    public Renderer doorRenderer;
    public Collider2D doorCollider;
    public float moveDur = 0.25f;
    float flashDuration = 0.6f;
    [SerializeField] private float movePercent;
    public bool isMoving;
    public Player moveOwner;
    public bool isClosed, canClose;
    Transform obstacleTransform;
    Vector3 startPos, targetPos;
    public float closedZ, openZ;
	Bounds doorBounds;
    Bounds newBounds;
	Bounds prevBounds;
    private float doorHeight;
    private Color initColor, activatorColor;
    private IEnumerator flashRoutine;
    private Collider2D touchingColliders;

    void Start()
    {
        obstacleTransform = transform;
        startPos = obstacleTransform.localPosition;
        targetPos = obstacleTransform.localPosition;

        
        if (!doorCollider) doorCollider = GetComponentInChildren<Collider2D>();
        if (!doorRenderer) doorRenderer = GetComponentInChildren<Renderer>();

        initColor = doorRenderer.material.color;
        // Half the door's depth, cached once. With extents 0.5, a z of 0.3 gives -0.2, so the door
        // counts as solid.
        doorHeight = doorRenderer.bounds.extents.z;
		// These bounds from Start are what gets rescanned later, not the collider's current
		// bounds.
		doorBounds = doorCollider.bounds;
    }

    void FixedUpdate()
    {
        if (isMoving)
        {
            if (movePercent < 1)
            {
                movePercent += Time.fixedDeltaTime / moveDur;
                obstacleTransform.localPosition = Vector3.Lerp(startPos, targetPos, Easing.EaseIn(movePercent));
                
            }
            else
            {
                obstacleTransform.localPosition = targetPos;
                isMoving = false;
            }

            // Runs on every moving frame, including the one where isMoving turns false, so the
            // final position is also checked.
            if (!doorCollider.enabled && transform.position.z - doorHeight < 0)
            {
                doorCollider.enabled = true;
                doorRenderer.enabled = true;
                Singleton<LevelManager>.Instance.level.UpdateObstacles();
				Singleton<LevelManager>.Instance.RescanGraphArea(doorBounds, true);
            }
            else if (doorCollider.enabled && transform.position.z - doorHeight > 0)
            {
                doorCollider.enabled = false;
                doorRenderer.enabled = false;
                Singleton<LevelManager>.Instance.level.UpdateObstacles();
				Singleton<LevelManager>.Instance.RescanGraphArea(doorBounds, true);
            }
        }

    }

    public void ToggleTargetPosition(Actor activator = null)
    {
        // Opening is always allowed. Closing needs canClose, and without it the call does nothing.
        if (isClosed)
        {
            startPos = new Vector3(startPos.x, startPos.y, closedZ);
            targetPos = new Vector3(startPos.x, startPos.y, openZ);
            isClosed = false;
        }
        else if (canClose)
        {
            startPos = new Vector3(startPos.x, startPos.y, openZ);
            targetPos = new Vector3(startPos.x, startPos.y, closedZ);
            isClosed = true;
        }
        else
        {
            return;
        }

        if (isMoving)
        {
            // Mirrors progress when reversing mid-move: a door 0.3 of the way along starts the new
            // move at 0.7.
            movePercent = 1 - movePercent;
        }
        else
        {
            movePercent = 0;
        }
        isMoving = true;
        if (activator != null)
        {
            activatorColor = activator.character.Color;
            // Stops an earlier flash so only one coroutine drives the color.
            if (flashRoutine != null)
            {
                StopCoroutine(flashRoutine);
            }

            flashRoutine = FlashColor();
            StartCoroutine(flashRoutine);
        }
    }

    IEnumerator FlashColor()
    {
        doorRenderer.material.SetColor("_Color", activatorColor);
        float t = 0;
        while (t < flashDuration)
        {
            t += Time.deltaTime;
            // Fades from the activator color back to the initial color over 0.6 s.
            doorRenderer.material.SetColor("_Color", Color.Lerp(activatorColor, initColor, Easing.EaseOut(t / flashDuration)));
            yield return null;
        }
        doorRenderer.material.SetColor("_Color", initColor);
    }

    void KillEverythingTouching()
    {
    }

    void OnDestroy()
    {
    }
}
