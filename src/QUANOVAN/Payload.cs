/*
 * Holds one settable value of type T, which is default(T) unless it is given to the constructor.
 */
namespace QUANOVAN
{
    public class Payload<T>
    {
        public Payload() { }
        public Payload(T aValue)
        {
            Value = aValue;
        }
        public T Value { get; set; }
    }
}
