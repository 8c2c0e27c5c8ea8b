/*
 * Holds the live objects of one custom type in a linked list, alongside a stack of pending deletes
 * and a queue of pending additions. Update applies the deletes first and then the additions. Each
 * addition is appended at the tail and its node is stored back in the object.
 */
namespace GarveNo
{
    using System.Collections.Generic;
    using System.Linq;

    public class CustomType
    {
        public LinkedList<object> list = new LinkedList<object>();
        public Stack<CustomObject> garbageCollection = new Stack<CustomObject>();
        public Queue<object> deferredNew = new Queue<object>();

        public CustomType()
        {
        }

        public object New(object t, bool deferred)
        {
            if (deferred == true)
                deferredNew.Enqueue(t);
            else
                list.AddLast(t);
                
            return t;
        }

        public object First()
        {
            // An empty list gives null rather than throwing; Last behaves the same way.
            if (list.Count == 0)
            {
                return null;
            }
            return list.First.Value;
        }

        public object Last()
        {
            if (list.Count == 0)
            {
                return null;
            }
            return list.Last.Value;
        }

        public void DeleteEach()
        {
            // Nodes cleared here no longer belong to a list, so Update skips any delete still
            // stacked for them.
            list.Clear();
            deferredNew.Clear(); // those not yet added go too
        }

        /// <summary>
        /// Deletes run before additions. An object that was created deferred and then deleted
        /// before this call is filtered out of the queue, so it never reaches the list.
        /// </summary>
        public void Update()
        {
            while (garbageCollection.Count > 0)
            {
                CustomObject g = garbageCollection.Pop();
                if (g.currentNode == null) // deleted before it was added: it never is
                    deferredNew = new Queue<object>(deferredNew.Where(o => o != g));
                else if (g.currentNode.List != null) // not deleted already
                    g.customType.list.Remove(g.currentNode);
            }

            while (deferredNew.Count > 0)
            {
                CustomObject o = (CustomObject)deferredNew.Dequeue();
                list.AddLast(o);
                o.currentNode = list.Last;
            }
        }
    }
}
