namespace DynamORM.Helpers
{
    /// <summary>Disposable object that tells whether it has been disposed.</summary>
    public interface IExtendedDisposable : IDisposable
    {
        /// <summary>Gets a value indicating whether this instance has been disposed.</summary>
        bool IsDisposed { get; }
    }
}
