/*
 * Switches a UI control and its child hierarchy between an enabled and a disabled look. Every
 * active Selectable under the given one, including itself, gets the interactable flag. Child
 * Images, Outlines and Texts then get only their alpha changed, keeping their RGB.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Components.Audio.Components
{
    public static class UIAudioUtility
    {
        /// <summary>
        /// Set the interactable state of a selectable and handles UI changes of that selectables children (including colors, outlines, etc.)
        /// </summary>
        public static void SetInteractable(Selectable selectable, bool interactable)
        {
            // GetComponentsInChildren includes the root object and skips inactive children, so
            // hidden children keep their previous state.
            Selectable[] selectables = selectable.gameObject.GetComponentsInChildren<Selectable>();
            foreach(Selectable selectableChild in selectables)
            {
                selectableChild.interactable = interactable;
            }

		    // Disabled: images and texts drop to alpha 0.4 and outlines to 0.2. Enabled: 1 and
		    // 0.5. Only alpha is set, so repeated calls never compound.
		    float imageColorAlpha = 0.4f;
		    float outlineEffectAlpha = 0.2f;
		    if(interactable)
		    {
			    imageColorAlpha = 1;
			    outlineEffectAlpha = 0.5f;
		    }

		    Image[] Images = selectable.gameObject.GetComponentsInChildren<Image>();
		    foreach(Image image in Images)
		    {
			    // Graphics on the selectable's own GameObject are skipped; only descendants are
			    // faded.
			    if(image.gameObject != selectable.gameObject)
			    {
				    image.color = new Color(image.color.r,image.color.g,image.color.b,imageColorAlpha);
			    }
		    }

		    Outline[] Outlines = selectable.gameObject.GetComponentsInChildren<Outline>();
		    foreach(Outline outline in Outlines)
		    {
			    if(outline.gameObject != selectable.gameObject)
			    {
				    outline.effectColor = new Color(outline.effectColor.r,outline.effectColor.g,outline.effectColor.b,outlineEffectAlpha);
			    }
		    }

		    Text[] Texts = selectable.gameObject.GetComponentsInChildren<Text>();
		    foreach(Text text in Texts)
		    {
			    if(text.gameObject != selectable.gameObject)
			    {
				    text.color = new Color(text.color.r,text.color.g,text.color.b,imageColorAlpha);
			    }
		    }
        }
    }
}
