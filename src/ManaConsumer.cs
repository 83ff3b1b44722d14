using System.Collections.Generic;

/// <summary>
/// The player's mana change per second: the base recovery plus the rate each consumer (a floor
/// that drains mana, for example) has set, negative for a drain.
/// </summary>
public class ManaConsumer
{
    private Dictionary<object, int> m_consumers = new Dictionary<object, int>();

    /// <summary>
    /// Recovery per second before any consumer.
    /// </summary>
    public int baseValue;

    public int totalValue
    {
        get
        {
            int total = baseValue;
            foreach (int value in m_consumers.Values)
            {
                total += value;
            }
            return total;
        }
    }

    /// <summary>
    /// Sets the rate of this consumer; a second call from the same consumer replaces its rate.
    /// </summary>
    public void AddConsumer(object consumer, int value)
    {
        m_consumers[consumer] = value;
    }

    public void Kill(object consumer)
    {
        m_consumers.Remove(consumer);
    }
}
