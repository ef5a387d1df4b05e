/*
 * Gives one shared T per closed generic type, made by T's parameterless constructor on the first
 * read of instance and reused on every later read.
 */
namespace SelneRa
{
    /// <summary>
    /// One T, made on first use.
    /// </summary>
    public static class Singleton<T> where T : class, new()
    {
        private static T mInstance;

        public static T instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new T();
                }
                return mInstance;
            }
        }
    }
}
