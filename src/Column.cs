/*
 * A stack that raises OnEmptied, passing itself as sender and argument, when Pull takes its last
 * item.
 */
using System.Collections.Generic;
public class Column<T> : Stack<T>
{
    public event Framework.ObjectEventHandler OnEmptied;

    public bool IsSelected;

    private Framework.SerializableGuid id;
    public Framework.SerializableGuid Id { get => id; set => id = value; }

    private int index;
    public int Index { get => index; set => index = value; }

    [Framework.Inspect]
  public T[] items
    {
        get
        {
            // Stack<T>.ToArray lists items from top to bottom, in pop order.
            return this.ToArray();
        }
    }

    /// <summary>
    /// Only Pull fires OnEmptied, not Pop or Clear; on an already empty column, Pop throws.
    /// </summary>
    public T Pull()
    {
        T item = this.Pop();
        if(this.Count < 1)
        {
            this.Empty();
        }
        return item;
    }

    void Empty()
    {
         OnEmptied?.Invoke(this, this);
    }
    
}
