/*
 * Replaces a placeholder with a randomly chosen chunk prefab, parented to this object. It then
 * turns the whole group by a multiple of a quarter turn.
 */
using UnityEngine;

public class LevelRandomChunk : MonoBehaviour
{
    public enum ChunkRotation { None, BottomLeft, TopLeft, TopRight, BottomRight }
    public GameObject placeholder;
    public ChunkRotation chunkRotation;

    void Start()
    {
        placeholder.SetActive(false);
        Instantiate(Singleton<LevelManager>.Instance.levelChunks[Random.Range(0, Singleton<LevelManager>.Instance.levelChunks.Length)], transform.position, transform.rotation, transform);
        float rot = 0;

        switch (chunkRotation)
        {
            case ChunkRotation.None:
                // The int overload of Random.Range gives 0 to 3, so the turn is 0, -90, -180 or
                // -270 degrees.
                rot = -90f * Random.Range(0, 4);
                break;
            case ChunkRotation.BottomLeft:
                rot = 0;
                break;
            case ChunkRotation.TopLeft:
                rot = -90f;
                break;
            case ChunkRotation.TopRight:
                rot = -180f;
                break;
            case ChunkRotation.BottomRight:
                rot = -270f;
                break;
        }
        // The chunk was created as a child, so rotating this transform after Instantiate turns the
        // chunk too.
        transform.Rotate(new Vector3(0, 0, rot));
    }
}
