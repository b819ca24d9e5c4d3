using System.Threading;

namespace Lockfreeq
{
    //--------------------------------- Michael & Scot queue(Concurrent queue)의 구현 방식 -------------
    /// <description>
    /// Michael & Scot queue(Concurrent queue)의 구현 방식
    /// </description>
    public class MSQueue<T>                             //MS unlocked queue
	{
        //포인터의 구조체
		private struct pointer_t {
            //변경 횟수
			public long       count;
            //저장할 노드 포인터
			public node_t        ptr;
            //포인터
            public pointer_t(pointer_t p)
            {
                // Copies both the node reference and the change count, so a snapshot stays
                // consistent with the one it was taken from.
                ptr = p.ptr;
                count = p.count;
            }
            //노드, 숫자의 포인터
            public pointer_t(node_t node, long c)
            {
                ptr = node;
                count = c;
            }
		}
		//노드 클래스
		private class node_t {
            //저장할 value
            public T value;
            //다음 포인터
			public pointer_t next;
		}
        //head, tail 포인터
		private pointer_t Head, Tail;

        //--------------------------------- Initializes a new instance of the MSQueue<T> class. -------------
        // <summary>Initializes a new instance of the MSQueue class.</summary>
        //----------------------------------------------------------------------------------------------------
        //head, tail 포인터는 노드 클래스를 가리키고 있다
		public MSQueue()
		{						
			node_t node     = new node_t( );
			// Head and Tail start on the same empty dummy node; the queue is empty whenever the
			// head node has no next.
			Head .ptr       = Tail .ptr     = node;
		}
        //--------------------------------- Compares an object with the parameter, comparand, and if they are the same object, -------------
        // replaces the object by the parameter, exchange.<summary>
        //----------------------------------------------------------------------------------------------------
        //destination과 PTR을 비교하여 같으면 같은 객체, 아니면 다른 객체를 비교한고 확인한다 
		private bool CAS( ref pointer_t destination, pointer_t compared, pointer_t exchange) {

			// The swap is decided by the node reference alone; the count is written afterwards, so
			// the two fields are not updated as one atomic step.
			if (compared.ptr == Interlocked.CompareExchange( ref destination.ptr, exchange.ptr, compared.ptr)) {
				Interlocked.Exchange( ref destination.count, exchange.count);
				return true;
			}
			
			return false;
		}
        //-------------------------------- Attempts to dequeue an element. -------------
        /// <summary>
        /// Attempts to dequeue an element.
        /// </summary>
        /// <param name="t">the dequeued element</param>
        /// <returns>success or failure of the dequeue operation</returns>
        //----------------------------------------------------------------------------------------------------
		public bool deque( ref T t) {
			
			pointer_t head;
			bool done = true;
            //성공할때까지 무한루프
			while (done) {
                //머리노드 복사
				head            = this.Head;
                //꼬리 노드 복사
				pointer_t tail  = this.Tail;
                //헤드의 다음 포인터 복사
				pointer_t next  = head.ptr.next;
				
				// The head is re-checked against the live field so a snapshot that changed while
				// next was read is thrown away and the loop retries.
				if (head.count == Head.count && head.ptr == Head.ptr) {
                    //head, tail이 가리키고 있는 포인터 노드가 같으면
					if (head.ptr == tail.ptr) {
                        //기존 헤더의 next가 null이면 실패를 반환
						if (next.ptr == null) {
							return false;
						}
                        //CAS로 Tail를 바꿔준다.
						CAS( ref Tail, tail, new pointer_t(next.ptr, tail.count + 1));
					}
					else {
                        //데큐시 처음은 건너뛰기 한다
						t = next.ptr.value;
						// The value is read before the swap because once Head moves, the old next
						// node becomes the new dummy and another thread may take it.
						if (CAS( ref Head, head, new pointer_t(next.ptr, head.count + 1)))
							//디큐시 성공하면 종료한다
							done = false;
					}
				}
			}

			// The old dummy node is released and the dequeued node takes over as dummy; its value
			// field stays referenced until it is dequeued past.
			return true;
		}
        //--------------------------------- Enqueues a specified element. -------------
        /// <summary>
        /// Enqueues a specified element.
        /// </summary>
        /// <param name="t">the element to enqueue</param>
        //----------------------------------------------------------------------------------------------------
        //큐에 값을 넣어준다
		public void enqueue( T t) {
			node_t node         = new node_t();
			node.value          = t;
			bool done = true;
			while (done) {
                //성공할때까지 무한 루프
				pointer_t tail  = Tail;
				pointer_t next  = tail.ptr.next;
				
				if (tail.count == Tail.count && tail.ptr == Tail.ptr) {
                    //tail이 가리키고 있는 포인터 노드가 같으면
					if (next.ptr == null) {
						
						// Linking the node onto the last node's next is the point where the
						// enqueue takes effect; Tail may lag one node behind and is fixed later.
						if (CAS(ref tail.ptr.next, next, new pointer_t(node, next.count + 1)))
							//insert the new node 
							done = false;
					}
					else {
                        //CAS로 tail이 가리키고 있는 포인트를 next 포인터 변경
						CAS(ref Tail, tail, new pointer_t(next.ptr, tail.count + 1));
					}
				}
			}
		}
	}
    //------------------------------------------------------------------
}
