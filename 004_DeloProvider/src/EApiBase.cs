/*
 * Abstract base holding an integer Isn that only derived classes or its constructors set.
 */
namespace DeloProvider
{
    public abstract class EApiBase
    {
        protected EApiBase()
        {
            
        }

        protected EApiBase(int isn)
        {
            Isn = isn;
        }

        public int Isn { get; protected set; }
    }
}
