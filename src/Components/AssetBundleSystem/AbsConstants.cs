/*
 * Holds the asset bundle system's menu path prefix and the -absOutputPath option name.
 */
using UnityEngine;

namespace NORLAFEN.Components.AssetBundleSystem
{
    public static class AbsConstants
    {
        public const string MenuPath = "AssetBundleSystem/";

        public const string AbsOutputPath = "-absOutputPath";
    }
}
