using UnityEngine;

/// <summary>
/// Reaches the scene's one instance of a manager, making it on a new object when the scene has none.
/// </summary>
public static class Singleton<T> where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so a new scene's manager is looked up again.
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
