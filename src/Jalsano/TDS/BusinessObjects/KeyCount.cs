namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A key and the number of times it occurs, as the salary import counts Chapter VI-A sections
    /// </summary>
    public class KeyCount<T1, T2>
    {
        public KeyCount(T1 key, T2 count)
        {
            Key = key;
            SectionCount = count;
        }

        public T1 Key { get; private set; }
        public T2 SectionCount { get; private set; }
    }
}
