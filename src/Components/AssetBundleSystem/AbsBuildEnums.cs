/*
 * Lists asset bundle build targets as bit flags, so Android | iOS is 3, plus three compression
 * choices.
 */
using System;

namespace NORLAFEN.Components.AssetBundleSystem
{
    [Flags]
    public enum AbsBuildTarget
    {
        Android = 1,
        iOS = 2,
        StandaloneOSX = 4,
        StandaloneWindows = 8,
    }

    public enum AbsCompressOptions
    {
        Uncompressed = 0,
        StandardCompressionLZMA = 1,
        ChunkBasedCompressionLZ4 = 2,
    }
}
