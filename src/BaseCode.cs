/*
 * Abstract base whose virtual HandlerData does nothing unless a subclass overrides it.
 */
using Company.cube.Library;

namespace Company.cube
{
    public abstract class BaseCode
    {
        public string HasRefreshedIds = string.Empty;

        protected BaseCode()
        {
        }

        public virtual void HandlerData(UserConfig config)
        {
        }
    }
}
