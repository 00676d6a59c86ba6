/*
 * Contract for objects that need an explicit Init and report completion.
 */
namespace HyperCasual
{
    public interface IInitializable
    {
        bool IsInitialized { get; }
        void Init();
    }
}
