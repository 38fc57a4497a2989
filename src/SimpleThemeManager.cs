/*
 * Publishes the most recently awakened instance through a static field, which gives access to the
 * current theme.
 */
using UnityEngine;

public class SimpleThemeManager : MonoBehaviour
{
    public static SimpleThemeManager Instance;

    public Theme CurrentTheme;

    private void Awake()
    {
        Instance = this;    
    }
}
