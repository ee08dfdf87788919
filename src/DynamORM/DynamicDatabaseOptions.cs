using System;
using System.Reflection;

namespace DynamORM {
    /// <summary>
    /// Enum with settings used by DynamicDatabase class.
    /// </summary>
    [Flags]
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public enum DynamicDatabaseOptions {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Use single common database connection instead of opening separate connection for each command.
        /// NOTE: Will not work asynchronously.
        /// </summary>
        SingleConnection = 0x1,
        /// <summary>
        /// Use single common ADO.Net transaction over all commands. May boost performance but
        /// all commands that use transaction must be provided with correct <see cref="IDynamicTransactionController"/>
        /// and this option will RollBack all transactions if there will be no new transaction opened for more then 2000 ms.
        /// Default (2000 ms) drawn using idle time of database classes instances multiplied by 100. What should
        /// be enough not to cause issues on normal use with single DynamicDatabase thread.
        /// </summary>
        SingleTransaction = 0x2,
        /// <summary>
        /// Reuse database connections using ADO.Net pooling. NOTE: Not all ADO.Net implementations provides it.
        /// </summary>
        ConnectionPooling = 0x4,

        /// <summary>
        /// Database uses TOP keyword. Deprecated warning: Please use SupportLimitOffset instead.
        /// </summary>
        SupportTop = 0x80,
        /// <summary>
        /// Database uses LIMIT and OFFSET keywords.
        /// </summary>
        SupportLimitOffset = 0x40,
        /// <summary>
        /// Database uses FIRST and SKIP keywords. Deprecated warning: Please use SupportLimitOffset instead.
        /// </summary>
        SupportFirstSkip = 0x20,
        /// <summary>
        /// Database uses schema over simple table aliases.
        /// </summary>
        SupportSchema = 0x10,
        /// <summary>
        /// Database handles stored procedures.
        /// </summary>
        SupportStoredProcedures = 0x100,
        /// <summary>
        /// Support stored procedures returning results.
        /// </summary>
        SupportStoredProceduresResult = 0x200,

        /// <summary>
        /// Database support READ UNCOMMITED (dirty read) transaction level and can handle nolock hint alias.
        /// </summary>
        SupportNoLock = 0x1000,

        /// <summary>
        /// Dump commands into debug output.
        /// </summary>
        DumpCommands = 0x1000000,
    }
}
