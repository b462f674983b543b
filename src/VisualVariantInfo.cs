/*
 * Holds one difficulty's visual variant; QualityInfo.UpdateByVisualVariantInfo copies its snow
 * flag.
 */
using System;

[Serializable]
public class VisualVariantInfo
{
    public bool snow;
}
