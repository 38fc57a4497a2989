/*
 * Clears the UI manager's navigation history each time the assigned slice finishes showing.
 */
using UnityEngine;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.UI;

public class ClearNavigationHistoryUI : MonoBehaviour
{
    [SerializeField] private Slice _slice = null;

    private void Awake()
    {
        // The handler is subscribed in Awake and never removed, so it runs on every full show.
        _slice.OnViewFullyShown += Slice_OnViewFullyShown;
    }

    void Slice_OnViewFullyShown()
    {
        SingletonMonoBehaviour<UIManager>.Instance.NavigationManager.ClearNavigationHistory();
    }
}
