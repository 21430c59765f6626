namespace App4.Utils
{
    /// <summary>
    /// Carries a plain object where Android wants a Java object, such as a polyline's Tag.
    /// </summary>
    public class Holder<T> : Java.Lang.Object
    {
        public Holder(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
