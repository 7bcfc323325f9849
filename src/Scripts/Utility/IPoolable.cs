/// <summary>
/// A component of a pooled object: the pool calls PrepareForPool when the object is recycled, to let go of what it holds.
/// </summary>
public interface IPoolable
{
    void PrepareForPool();
}
