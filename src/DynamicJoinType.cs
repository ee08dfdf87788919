namespace DynamORM.Builders {
    /// <summary>
    /// Type of join used when joining tables.
    /// </summary>
    public enum DynamicJoinType {
        /// <summary>Inner join.</summary>
        Inner = 0,
        /// <summary>Plain join.</summary>
        Join = 1,
        /// <summary>Left join.</summary>
        Left = 2,
        /// <summary>Right join.</summary>
        Right = 3,
        /// <summary>Full join.</summary>
        Full = 4,
        /// <summary>Left outer join.</summary>
        LeftOuter = 5,
        /// <summary>Right outer join.</summary>
        RightOuter = 6,
        /// <summary>Full outer join.</summary>
        FullOuter = 7,
    }
}
