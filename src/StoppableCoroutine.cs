/*
 * Wraps an IEnumerator so a running coroutine can be ended early. Once Stop drops the wrapped
 * generator, MoveNext returns false and Current throws, so whatever iterates the wrapper stops at
 * its next step.
 */
using System.Collections;

public class StoppableCoroutine : IEnumerator
{

    protected IEnumerator generator;

    /// <summary>
    /// Leaves generator null, so the wrapper acts as already stopped unless a subclass sets the
    /// field.
    /// </summary>
    public StoppableCoroutine()
    {
    }

    public StoppableCoroutine(IEnumerator generator)
    {
        this.generator = generator;
    }

    public void Stop()
    {
        generator = null;
    }

    public bool MoveNext()
    {
        if (generator != null)
        {
            return generator.MoveNext();
        }

        return false;
    }

    public void Reset()
    {
        if (generator != null)
        {
            generator.Reset();
        }
    }

    public object Current
    {
        get
        {
            if (generator != null)
            {
                return generator.Current;
            }

            throw new System.InvalidOperationException();
        }
    }
}

public static class StoppableCoroutineExtensions
{

    public static StoppableCoroutine MakeStoppable(this IEnumerator generator)
    {
        return new StoppableCoroutine(generator);
    }

}
