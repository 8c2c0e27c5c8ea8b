namespace GarveNo
{
    using System;
    using System.Collections.Generic;

    public class CustomObject
    {
        public LinkedListNode<object> currentNode;
        public CustomType customType;
        
        public CustomObject(CustomType typeList, bool deferred)
        {
            this.customType = typeList;
            this.customType.New(this, deferred);

            if(deferred == false)
                this.currentNode = this.customType.list.Last;
        }
        
        public object Before()
        {
            object tmpObject = null;
            if ((this.currentNode != this.customType.list.First) && 
                 this.currentNode.List != null)
            {
                tmpObject = this.currentNode.Previous.Value;
            }

            return tmpObject;
        }
        
        public object After()
        {
            object tmpObject = null;
            if ((this.currentNode != this.customType.list.Last) && 
                this.currentNode.List != null)
            {
                tmpObject = this.currentNode.Next.Value;
            }

            return tmpObject;
        }
        
        public void Delete()
        {
            Delete(false);
        }

        public void Delete(bool deferred)
        {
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

        public void InsertBefore(CustomObject Object)
        {
            LinkedList<object> tmpList = this.currentNode.List;
            LinkedListNode<object> tmpNode = Object.currentNode;            
            this.currentNode.List.Remove(this.currentNode);
            if (tmpNode == tmpList.First)
            {
                tmpList.AddFirst(this.currentNode);
                this.currentNode = tmpList.First;
            }
            else
            {
                tmpList.AddBefore(Object.currentNode, this.currentNode);            
                this.currentNode = tmpNode.Previous;
            }               
        }

        public void InsertAfter(CustomObject Object)
        {
            LinkedList<object> tmpList = this.currentNode.List;
            LinkedListNode<object> tmpNode = Object.currentNode;
            this.currentNode.List.Remove(this.currentNode);
            if (tmpNode == tmpList.Last)
            {
                tmpList.AddLast(this.currentNode);
                this.currentNode = tmpList.Last;
            }
            else
            {
                tmpList.AddAfter(Object.currentNode, this.currentNode);
                this.currentNode = tmpNode.Next;
            }  
        }
    }
}
