namespace DynamORM.Enumerations
{
    /// <summary>Kind of a node recorded by the lambda parser.</summary>
    internal enum DynamicNodeType
    {
        /// <summary>The argument of the lambda.</summary>
        Root,
        /// <summary>A member read, such as a table, alias or column name.</summary>
        Member,
        /// <summary>A method call.</summary>
        Method,
        /// <summary>A binary operation.</summary>
        Binary,
        /// <summary>A unary operation.</summary>
        Unary,
    }
}
