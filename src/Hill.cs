/*
 * Runs a king-of-the-hill zone: a hexagon that counts living players of teams 1 and 2 inside it
 * and fills a progress sprite while only one team stands on it. When the timer reaches the goal,
 * that team gets a crown through GameManager and the hill hides. Reset then waits, moves and
 * resizes it, favoring the side away from the capturing team's players. The lastOwner setter ties
 * capture time to ownership: each switch clears progress and shortens the goal, while each Reset
 * lets the goal drift back toward the start value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hill : MonoBehaviour
{
    public enum HillState { Empty, Contested, Capturing, Captured }
    /// <summary>
    /// Starting as Captured keeps Update idle until the first Reset has placed the hill and
    /// computed width.
    /// </summary>
    public HillState hillState = HillState.Captured;
    public float height = 18f;
    /// <summary>
    /// Flat-to-flat size of the pointy-top hexagon, set in Reset as sqrt(3) / 2 * height.
    /// </summary>
    float width;
    int _lastOwner;
    public int lastOwner
    {
        get { return _lastOwner; }
        set
        {
            // Only a real change of owner resets progress. The goal shrinks by 10% per change,
            // down to goalTimeMin, so 10 becomes 9, then 8.1.
            if (lastOwner != value)
            {
                hillTimer = 0;
                hillGoalTime = Mathf.Max(hillGoalTime * 0.9f, SettingsManager.goalTimeMin);
            }
            _lastOwner = value;
        }
    }
    public float hillTimer;
    public float hillGoalTime;
    public Animator hillAnimator;
    public Color colorEmpty;
    public Color colorContested;
    public ParticleSystem winParticles;
    ParticleSystem.MainModule winParticlesMain;
    public SpriteRenderer hex, progress;

    /// <summary>
    /// Indexed by team number. Update clears and recounts slots 1 and 2 every frame.
    /// </summary>
    public int[] teamMembersInRange = new int[3];

    void Start()
    {
        hillGoalTime = Singleton<SettingsManager>.Instance.goalTimeStart;

        winParticlesMain = winParticles.main;
        hex.color = colorEmpty;
        winParticlesMain.startColor = colorEmpty;

        // First placement happens after half a second of play time.
        StartCoroutine(Reset(0.5f));
    }

    void Update()
    {
        if (Singleton<GameManager>.Instance.gameState == GameManager.GameState.Playing && hillState != HillState.Captured)
        {
            teamMembersInRange[1] = 0;
            teamMembersInRange[2] = 0;
            for (int i = 0; i < Singleton<GameManager>.Instance.players.Count; i++)
            {
                if (Singleton<GameManager>.Instance.players[i].actorState != Actor.ActorState.Dead && IsPosInHex(Singleton<GameManager>.Instance.players[i].transform.position))
                {
                    teamMembersInRange[Singleton<GameManager>.Instance.players[i].team]++;
                }
            }
            // Decides the state: no team present means Empty, both teams means Contested, exactly
            // one team means Capturing.
            if (teamMembersInRange[1] == 0 && teamMembersInRange[2] == 0)
            {
                hillState = HillState.Empty;
                hex.color = Color.Lerp(hex.color, colorEmpty, Time.deltaTime * 3);
                progress.color = Color.Lerp(progress.color, colorEmpty, Time.deltaTime * 3);
            }
            else if (teamMembersInRange[1] > 0 && teamMembersInRange[2] > 0)
            {
                hillState = HillState.Contested;
                hex.color = Color.Lerp(hex.color, colorContested, Time.deltaTime * 2);
                progress.color = Color.Lerp(progress.color, colorContested, Time.deltaTime * 3);
                winParticlesMain.startColor = colorContested + new Color(0, 0, 0, 0.7f);
            }
            else
            {
                // Pulse fires only on entering capture from an empty hill, not when a contest
                // ends.
                if (hillState == HillState.Empty)
                {
                    hillAnimator.SetTrigger("Pulse");
                }
                hillState = HillState.Capturing;
                // Only one team is present in this branch, so the comparison simply picks it.
                if (teamMembersInRange[1] > teamMembersInRange[2])
                {
                    lastOwner = 1;
                }
                else
                {
                    lastOwner = 2;
                }
                // Per-channel subtraction darkens the team color and lowers its alpha.
                hex.color = Color.Lerp(hex.color, Singleton<ColorManager>.Instance.teamColors[lastOwner] - new Color(0.5f, 0.5f, 0.5f, 0.8f), Time.deltaTime * 4);
                progress.color = Color.Lerp(progress.color, Singleton<ColorManager>.Instance.teamColors[lastOwner] - new Color(0, 0, 0, 0.8f), Time.deltaTime * 4);
                winParticlesMain.startColor = Singleton<ColorManager>.Instance.teamColors[lastOwner];
            }
            // Empty drains progress at half speed, Contested leaves it frozen, and Capturing adds
            // real time.
            switch (hillState)
            {
                case HillState.Empty:
                    if (hillTimer > 0)
                    {
                        hillTimer -= Time.deltaTime * 0.5f;
                    }
                    break;
                case HillState.Capturing:
                    hillTimer += Time.deltaTime;
                    break;
            }
            // Draws progress as a fraction: 3 s of a 12 s goal scales the sprite to 0.25.
            progress.transform.localScale = (Vector3.one * hillTimer / hillGoalTime);
            if (hillTimer >= hillGoalTime && hillState != HillState.Captured)
            {
                // Award, idle state, hide animation and the 2 s Reset all happen together at the
                // moment of capture.
                Singleton<GameManager>.Instance.AddKingOfTheHillCrown(lastOwner);
                hillState = HillState.Captured;
                hillTimer = 0;
                progress.transform.localScale = Vector3.zero;
                hex.color = Singleton<ColorManager>.Instance.teamColors[lastOwner] - new Color(0.5f, 0.5f, 0.5f, 0.8f);
                winParticlesMain.startColor = Singleton<ColorManager>.Instance.teamColors[lastOwner];
                winParticles.Emit(4);

                StartCoroutine(Reset(2f));

                hillAnimator.SetTrigger("Hide");
            }
        }
    }

	IEnumerator Reset(float breakTime)
	{
        float t = 0;
        while (t < breakTime)
        {
            // Only time spent playing counts, so pauses stretch the break.
            if (Singleton<GameManager>.Instance.gameState == GameManager.GameState.Playing)
            {
                t += Time.deltaTime;
            }
			yield return null;
        }
        transform.position = NewTargetPos();

        hillState = HillState.Empty;
        hillTimer = 0;

        // Relaxes the goal 10% of the way back to the start value, so a goal of 8 with a start of
        // 10 becomes 8.2.
        hillGoalTime = Mathf.Lerp(hillGoalTime, Singleton<SettingsManager>.Instance.goalTimeStart, 0.1f);

        float newHeight = UnityEngine.Random.Range(20f, 30f);
        transform.localScale = Vector3.one * newHeight;
        height = newHeight;
        // A height of 20 gives a width of about 17.32.
        width = Mathf.Sqrt(3) / 2f * height;
        hillAnimator.SetTrigger("Spawn");

        winParticlesMain.startColor = colorEmpty + new Color(0, 0, 0, 0.2f);
        winParticles.Emit(1);

        progress.color = colorEmpty;
        hex.color = colorEmpty;
	}

    Vector3 NewTargetPos()
    {
        Vector3 avg = Vector3.zero;
        int count = 0;
        for (int i = 0; i < Singleton<GameManager>.Instance.players.Count; ++i)
        {
            if (Singleton<GameManager>.Instance.players[i].team == lastOwner && Singleton<GameManager>.Instance.players[i].actorState == Actor.ActorState.Alive)
            {
                avg += Singleton<GameManager>.Instance.players[i].transform.position;
                count++;
            }
        }

        // With no living owner players, or with owner 0, a random point is chosen instead. Each
        // axis gets a distance from 3 up to half the level box size minus a third of the height,
        // and a random sign from Random.Range(0, 2) * 2 - 1.
        if (count == 0 || lastOwner == 0)
        {
            return new Vector3(Random.Range(3, Singleton<LevelManager>.Instance.level.box.size.x * 0.5f - height * 0.33f) * (Random.Range(0, 2) * 2 - 1), Random.Range(3, Singleton<LevelManager>.Instance.level.box.size.y * 0.5f - height * 0.33f) * (Random.Range(0, 2) * 2 - 1), 0);
        }

        Vector2 randAvg;
        avg /= count;
        // Takes the direction away from the owners' average position and rotates it by the negated
        // level angles to line it up with the box axes.
        randAvg = -avg.normalized.RotatePointAroundPivot(Vector2.zero, -Singleton<LevelManager>.Instance.level.transform.eulerAngles);

        // Scales each axis by a random distance, then rotates the result back by the level's
        // angles.
        return new Vector3(Random.Range(3, Singleton<LevelManager>.Instance.level.box.size.x * 0.5f - height * 0.33f) * randAvg.x, Random.Range(3, Singleton<LevelManager>.Instance.level.box.size.y * 0.5f - height * 0.33f) * randAvg.y, 0).RotatePointAroundPivot(Vector3.zero, Singleton<LevelManager>.Instance.level.transform.eulerAngles);
    }

    Vector3 NewTargetRot()
    {
        // The int overload of Random.Range gives 0 or 1, so the result is 0 or 60 degrees.
        return new Vector3(0, 0, 60 * Random.Range(0, 2));
    }

    bool IsPointInTriangle(Vector2 point, Vector2 v0, Vector2 v1, Vector2 v2)
    {
        // Signed area of the triangle. Its sign makes the s and t tests below work for either
        // vertex winding.
        float A = 1f / 2f * (-v1.y * v2.x + v0.y * (-v1.x + v2.x) + v0.x * (v1.y - v2.y) + v1.x * v2.y);
        float sign = A < 0 ? -1 : 1;
        float s = (v0.y * v2.x - v0.x * v2.y + (v2.y - v0.y) * point.x + (v0.x - v2.x) * point.y) * sign;
        float t = (v0.x * v1.y - v0.y * v1.x + (v0.y - v1.y) * point.x + (v1.x - v0.x) * point.y) * sign;

        // Strict inequalities leave points on the edges outside.
        return s > 0 && t > 0 && (s + t) < 2f * A * sign;
    }

    bool IsPosInHex(Vector2 pos)
    {
        // Rotates the point about the hill centre by the hill's angles, so the axis-aligned test
        // below accounts for rotation.
        pos = pos.RotatePointAroundPivot(transform.position, transform.eulerAngles);

        float dx = Mathf.Abs(pos.x - transform.position.x);
        float dy = Mathf.Abs(pos.y - transform.position.y);
        float X = width / 2f;
        float Y = height / 4f;

        // Quick rejection outside the bounding box, which has half-width X and half-height 2Y.
        if (dx > X || dy > 2 * Y)
        {
            return false;
        }
        // Test against the slanted edge from (0, 2Y) to (X, Y). For height 20, X ≈ 8.66 and Y = 5.
        // Then (dx 4, dy 7) scores about 6 and is inside, while (4, 8) scores about -2.7 and is
        // outside.
        return 2 * Y * X - Y * dx - X * dy >= 0;
    }
}
