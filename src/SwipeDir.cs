/*
 * Names the four swipe directions, with None first as the default value 0.
 */
using NORLAFEN.Common;
using UnityEngine;

public enum SwipeDir
{
    None, Up, Down, Left, Right
}
