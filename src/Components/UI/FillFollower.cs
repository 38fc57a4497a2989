/*
 * Keeps a child object at the moving edge of a filled UI image. Awake checks the references and
 * image settings and disables the component on any failure, so LateUpdate only runs with a valid
 * setup. Each LateUpdate rebuilds the tip's local position from the image's fill method, fill
 * origin, rect size and fill amount.
 */
using NORLAFEN.Components.Logging;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Components.UI
{
    public class FillFollower : MonoBehaviour
    {
        [Tooltip("Reference to the Image (with Fill Method 'Filled') that you want an object to follow.")]
        [SerializeField] private Image _fillImage;

        [Tooltip("Reference to the object that you want to follow the tip of the fill. This object " +
            "must be a child of the fillImage. It's recommended to use this object as root for your " +
            "effect(s), rather than referencing the effect directly.")]
        [SerializeField] private RectTransform _fillTip;

        private void Awake()
        {
            if (!IsSetupValid())
            {
                // A disabled component gets no LateUpdate calls, which would otherwise dereference
                // the missing references.
                enabled = false;
            }
        }

        private void LateUpdate()
        {
            // These defaults leave the tip at the image's local origin when neither the fill
            // method nor the origin matches a branch below.
            var distanceFromOrigin = 0f;
            var originOffsetFromCenter = Vector3.zero;
            var movementDirectionDueToOrigin = Vector3.zero;

            if (_fillImage.fillMethod == Image.FillMethod.Horizontal)
            {
                var imageWidth = _fillImage.rectTransform.rect.width;
                            
                // Distance grows linearly with fill: a 200-unit-wide image at fill 0.25 puts the
                // edge 50 units from its origin.
                distanceFromOrigin = imageWidth * _fillImage.fillAmount;

                // fillOrigin is an int, so the enum is cast for the comparison.
                if (_fillImage.fillOrigin == (int)Image.OriginHorizontal.Left)
                {
                    // With a Left origin, the start edge is half the width left of the local
                    // origin and the edge moves right; the 200-unit example gives -100 + 50 = -50
                    // on x.
                    originOffsetFromCenter = Vector3.left * (imageWidth / 2);
                               
                    movementDirectionDueToOrigin = Vector3.right;
                }
                else if (_fillImage.fillOrigin == (int)Image.OriginHorizontal.Right)
                {
                    originOffsetFromCenter = Vector3.right * (imageWidth / 2);
                                
                    movementDirectionDueToOrigin = Vector3.left;
                }
            }
            else if (_fillImage.fillMethod == Image.FillMethod.Vertical)
            {
                var imageHeight = _fillImage.rectTransform.rect.height;
                
                distanceFromOrigin = imageHeight * _fillImage.fillAmount;

                // A Top origin fills downward from half the height above the local origin; a
                // Bottom origin fills upward from half the height below it.
                if (_fillImage.fillOrigin == (int)Image.OriginVertical.Top)
                {
                    originOffsetFromCenter = Vector3.up * (imageHeight / 2);
                               
                    movementDirectionDueToOrigin = Vector3.down;
                }
                else if (_fillImage.fillOrigin == (int)Image.OriginVertical.Bottom)
                {
                    originOffsetFromCenter = Vector3.down * (imageHeight / 2);
                                
                    movementDirectionDueToOrigin = Vector3.up;
                }
            }
            else
            {
                // Reached only if the fill method changes after Awake, since validation rejects
                // other methods; it then logs every frame and the tip goes to the local origin.
                Log.UI.LogErrorFormat(gameObject, "The FillImage referenced in FillFollower has it's Image Fill Method set to something different than Horizonal or Vertical. Only Horizontal and Vertical is supported.");
            }

            // Offsets are half the rect size measured from the image's local origin, so they line
            // up with the rect edges when the pivot is centred.
            _fillTip.localPosition = originOffsetFromCenter + (movementDirectionDueToOrigin * distanceFromOrigin);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, logging which setting is wrong. A tip
        /// without children only draws a warning and still counts as valid.
        /// </summary>
        private bool IsSetupValid()
        {
            if (_fillImage == null)
            {
                Log.UI.LogErrorFormat(gameObject, "No reference found to fillImage. A reference to a fillImage must be provided in order to follow it's fill.\nFillFollower script will be disabled.");
                return false;
            }

            if (_fillTip == null)
            {
                Log.UI.LogErrorFormat(gameObject, "No reference found to fillTip. A reference to an object must be provided in order for it to follow the fill of the fillImage.\nFillFollower script will be disabled.");
                return false;
            }

            // The tip must be a direct child because its localPosition is set in the image's
            // space.
            if (_fillTip.transform.parent != _fillImage.transform)
            {
                Log.UI.LogErrorFormat(_fillTip.gameObject, $"The fillTip object '{_fillTip.name}' must be parented under the fillImage object '{_fillImage.name}'.\nFillFollower script will be disabled.");
                return false;
            }

            if (_fillImage.type != Image.Type.Filled)
            {
                Log.UI.LogErrorFormat(_fillImage.gameObject, $"The Image Type '{_fillImage.type.ToString()}' is not supported. Image Type must be 'Filled'.\nFillFollower script will be disabled.");
                return false;
            }

            if (_fillImage.fillMethod != Image.FillMethod.Horizontal && _fillImage.fillMethod != Image.FillMethod.Vertical)
            {
                Log.UI.LogErrorFormat(_fillImage.gameObject, $"The fillMethod '{_fillImage.fillMethod.ToString()}' on the referenced fillImage is not currently supported. Only Vertical and Horizontal fills is supported at the moment.\nFillFollower script will be disabled.");
                return false;
            }

            if (_fillTip.transform.childCount < 1)
            {
                Log.UI.LogWarningFormat(_fillTip.gameObject, 2, "It seems like your fillTip has no children objects. It's recommended to use the (empty gameObject) fillTip as root for your effect(s) rather than referencing your effect as the tip directly.");
            }

            return true;
        }
    }
}
