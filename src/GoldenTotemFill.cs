/*
 * Holds the totem fill's transform, renderer and current fill fraction.
 */
using UnityEngine;

public class GoldenTotemFill
{
    public Transform transform;
    public Renderer renderer;
    public float fillAmount;
}
