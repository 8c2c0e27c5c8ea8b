/*
 * Wraps an item kept in a CustomType's linked list, so the item can walk its neighbours, delete
 * itself and move itself within that list. The object remembers its own list node in currentNode.
 * An object created deferred has no node until CustomType.Update adds it, and a deferred delete
 * happens only when that same Update runs.
 */
namespace GarveNo
{
    using System;
    using System.Collections.Generic;

    public class CustomObject
    {
        /// <summary>
        /// The node holding this object in customType.list; it is null while a deferred creation is
        /// still queued.
        /// </summary>
        public LinkedListNode<object> currentNode;
        public CustomType customType;
        
        public CustomObject(CustomType typeList, bool deferred)
        {
            this.customType = typeList;
            this.customType.New(this, deferred);

            // New has just appended this object, so the list's last node is its own.
            if(deferred == false)
                this.currentNode = this.customType.list.Last;
        }
        
        public object Before()
        {
            object previous = null;
            // Returns null at the head of the list, or when the node has already been removed from
            // the list.
            if ((this.currentNode != this.customType.list.First) && 
                 this.currentNode.List != null)
            {
                previous = this.currentNode.Previous.Value;
            }

            return previous;
        }
        
        public object After()
        {
            object next = null;
            if ((this.currentNode != this.customType.list.Last) && 
                this.currentNode.List != null)
            {
                next = this.currentNode.Next.Value;
            }

            return next;
        }
        
        public void Delete()
        {
            Delete(false);
        }

        public void Delete(bool deferred)
        {
            // A deferred delete is stacked for CustomType.Update. An immediate delete unlinks the
            // node now, and a node that is already unlinked is left alone.
            if (deferred)
            {
                this.customType.garbageCollection.Push(this);
            }
            else
            {
                if (currentNode == null) // created deferred and not yet added: the next Update drops it
                    this.customType.garbageCollection.Push(this);
                else if (currentNode.List != null)
                    currentNode.List.Remove(currentNode);
            }
        }

        /// <summary>
        /// Both objects must be in the same list, and Object must not be this object. The node is
        /// unlinked and the same node object is relinked before the target, so any references to
        /// currentNode stay valid.
        /// </summary>
        public void InsertBefore(CustomObject Object)
        {
            LinkedList<object> list = this.currentNode.List;
            LinkedListNode<object> targetNode = Object.currentNode;            
            this.currentNode.List.Remove(this.currentNode);
            if (targetNode == list.First)
            {
                list.AddFirst(this.currentNode);
                this.currentNode = list.First;
            }
            else
            {
                list.AddBefore(Object.currentNode, this.currentNode);            
                this.currentNode = targetNode.Previous;
            }               
        }

        /// <summary>
        /// Mirror of InsertBefore, with the same preconditions: a target at the tail means the node
        /// is appended with AddLast.
        /// </summary>
        public void InsertAfter(CustomObject Object)
        {
            LinkedList<object> list = this.currentNode.List;
            LinkedListNode<object> targetNode = Object.currentNode;
            this.currentNode.List.Remove(this.currentNode);
            if (targetNode == list.Last)
            {
                list.AddLast(this.currentNode);
                this.currentNode = list.Last;
            }
            else
            {
                list.AddAfter(Object.currentNode, this.currentNode);
                this.currentNode = targetNode.Next;
            }  
        }
    }
}
