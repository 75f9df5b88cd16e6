namespace FuzzyString
{
    /// <summary>
    /// Specifies the different options that can be used when executing a fuzzy string comparison.
    /// These are specialized operations specific to the execution of fuzzy comparisons.
    /// <see cref="FuzzyStringComparisonOptions"/>.
    /// </summary>
    public enum FuzzyStringComparisonOptions
    {
        /// <summary>
        /// Indicates that the Hamming Distance algorithm is used to evaluate strings.
        /// </summary>
        UseHammingDistance = 0x0000,
        /// <summary>
        /// Indicates that the Jaccard Distance algorithm is used to evaluate strings.
        /// </summary>
        UseJaccardDistance = 0x0001,
        /// <summary>
        /// Indicates that the Jaro Distance algorithm is used to evaluate strings.
        /// </summary>
        UseJaroDistance = 0x0002,
        /// <summary>
        /// Indicates that the Jaro-Winkler Distance algorithm is used to evaluate strings.
        /// </summary>
        UseJaroWinklerDistance = 0x0003,
        /// <summary>
        /// Indicates that the Levenshtein Distance algorithm is used to evaluate strings.
        /// </summary>
        UseLevenshteinDistance = 0x0004,
        /// <summary>
        /// Indicates that the Longest Common Subsequence algorithm is used to evaluate strings.
        /// </summary>
        UseLongestCommonSubsequence = 0x0005,
        /// <summary>
        /// Indicates that the Longest Common Substring algorithm is used to evaluate strings.
        /// </summary>
        UseLongestCommonSubstring = 0x0006,
        /// <summary>
        /// Indicates that the Normalized Levenshtein Distance algorithm is used to evaluate strings.
        /// </summary>
        UseNormalizedLevenshteinDistance = 0x0007,
        /// <summary>
        /// Indicates that the Overlap Coefficient algorithm is used to evaluate strings.
        /// </summary>
        UseOverlapCoefficient = 0x0008,
        /// <summary>
        /// Indicates that the Ratcliff Obershelp Similarity algorithm is used to evaluate strings.
        /// </summary>
        UseRatcliffObershelpSimilarity = 0x0009,
        /// <summary>
        /// Indicates that the Sorensen Dice Distance algorithm is used to evaluate strings.
        /// </summary>
        UseSorensenDiceDistance = 0x000A,
        /// <summary>
        /// Indicates that the Tanimoto Coefficient algorithm is used to evaluate strings.
        /// </summary>
        UseTanimotoCoefficient = 0x000B,
        /// <summary>
        /// Indicates that strict, case sensitive string testing is used during the evaluation of strings.
        /// </summary>
        CaseSensitive = 0x000C
    }

    /// <summary>
    /// Defines the valid range of FuzzyStringComparisonTolerance.
    /// <see cref="FuzzyStringComparisonTolerance"/>.
    /// </summary>
    public enum FuzzyStringComparisonTolerance
    {
        /// <summary>
        /// Indicates a strong tolerance limit.
        /// </summary>
        Strong = 0,
        /// <summary>
        /// Indicates a medium tolerance limit.
        /// </summary>
        Normal = 1,
        /// <summary>
        /// Indicates a weak tolerance limit.
        /// </summary>
        Weak = 2,
        /// <summary>
        /// Indicates a customized tolerance limit.
        /// </summary>
        Manual = 3
    }
}
