using System;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Manages color groups. Colors can be assigned to groups and are guaranteed
    /// to remain synchronized when there are colored entities with the same group
    /// </summary>
    [Serializable]
    public class ColorGroupManager
    {
        [Serializable]
        private struct ColorEntry
        {
            public ColorGroupType Group;
            public ColorType ColorType;
        }
        private List<ColorEntry> _colorTags = new List<ColorEntry>();
        private List<ColorType> _availableColors = new List<ColorType>();
        

        /// <summary>
        /// Rainbow always maps to Rainbow; any other group without an entry, None included, gets
        /// the first available color, so Prepare must have supplied at least one color or this
        /// throws.
        /// </summary>
        public ColorType GetColor(ColorGroupType groupType)
        {
            // Rainbow is special, we don't store it in the _colorTags array
            if (groupType == ColorGroupType.Rainbow)
            {
                return ColorType.Rainbow;
            }

            for (int i = 0; i < _colorTags.Count; i++)
            {
                var tag = _colorTags[i];
                if (tag.Group == groupType)
                {
                    return tag.ColorType;
                }
            }

            // If group does not have a color, return the first available one
            return _availableColors[0];
        }

        /// <summary>
        /// Prepare must be called before any usage of the color group manager
        /// </summary>
        public void Prepare(ColorType[] availableColors, NorlafenRandom random)
        {
            _availableColors.Clear();
            _availableColors.AddRange(availableColors);
            // Clearing the entries drops every group's color, so the next randomize treats all
            // groups as new and none can be sticky.
            _colorTags.Clear();
        }

        /// <summary>
        /// Adds entries for newly active groups, then recolors every stored entry, including groups
        /// that are no longer active. Example: colors {Red, Blue, Green}, sticky group A holding
        /// Red, groups B and C: the pool becomes {Blue, Green}, B and C take those, A keeps Red; a
        /// fourth group D would refill the pool with all three.
        /// </summary>
        public void RandomizeColorsInActiveGroups(NorlafenRandom random, ColorGroupType[] activeGroups, bool maintainStickyGroup)
        {
            // Add missing entries for new active groups
            foreach(var group in activeGroups)
            {
                if (group == ColorGroupType.None || group == ColorGroupType.Rainbow)
                {
                    continue;
                }

                if (_colorTags.Exists(m => m.Group == group))
                {
                    continue;
                }

                // New entries start uncolored, so they cannot be chosen as sticky until a later
                // call.
                _colorTags.Add(new ColorEntry() { ColorType = ColorType.None, Group = group });
            }


            var randomColors = new List<ColorType>(_availableColors);
            var stickyGroup = ColorGroupType.None;

            if (maintainStickyGroup)
            {
                // Find still active group that had a color before
                var stickyGroups = new List<ColorGroupType>(activeGroups);

                // None, rainbow and groups without a color yet are meaningless, take them out
                stickyGroups.RemoveAll(m => m == ColorGroupType.None || m == ColorGroupType.Rainbow
                    || !_colorTags.Exists(t => t.Group == m && t.ColorType != ColorType.None));

                // If we have a valid sticky group
                if (stickyGroups.Count > 0)
                {
                    // pick it randomly (if multiple happen to be active)
                    stickyGroup = random.RandomElement(stickyGroups);
                    for (int i = 0; i < _colorTags.Count; i++)
                    {
                        var tag = _colorTags[i];
                        if (tag.Group == stickyGroup)
                        {
                            // Remove this color now so that it can not be re-assigned
                            randomColors.Remove(tag.ColorType);
                            break;
                        }
                    }
                }
            }

            random.Shuffle(randomColors);

            for (int i = 0; i < _colorTags.Count; i++)
            {
                var colorTag = _colorTags[i];
                // Entries without a group get no color
                if (colorTag.Group == ColorGroupType.None)
                {
                    colorTag.ColorType = ColorType.None;
                }
                else if (colorTag.Group == ColorGroupType.Rainbow)
                {
                    colorTag.ColorType = ColorType.Rainbow;
                }
                else if (colorTag.Group != stickyGroup || colorTag.ColorType == ColorType.None)
                {
                    // When groups outnumber colors the pool is refilled with every color, so
                    // colors repeat, the sticky one included.
                    if (randomColors.Count == 0)
                    {
                        randomColors.AddRange(_availableColors);
                        random.Shuffle(randomColors);
                    }                    
                    
                    colorTag.ColorType = randomColors[randomColors.Count - 1];
                    randomColors.RemoveAt(randomColors.Count - 1);                    
                }
                // Since the tag is just a struct, need to assign it
                _colorTags[i] = colorTag;
            }
        }
    }

    public static class ColorUtils
    {
        /// <summary>
        /// Rainbow is compatible with everything, even None; other colors only match themselves.
        /// </summary>
        public static bool IsCompatibleColor(ColorType a, ColorType b)
        {
            if (a == ColorType.Rainbow || b == ColorType.Rainbow)
            {
                return true;
            }

            return a == b;
        }
    }

    [Serializable]
    public class UnityEventColorType : UnityEngine.Events.UnityEvent<ColorType>
    {
    }
}
