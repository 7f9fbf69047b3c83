
/*
 * Lazily creates a single queue that hands out text items in batches. TryEnQueue accepts items,
 * marking each Preparing, until the enqueue index reaches MaxCount. TryDequeue returns them in
 * order. When TryDequeue finds nothing left, it resets both indexes so the next batch can fill
 * again.
 */
namespace Elnodor.LBS.View
{
    public class TextureQueue
    {
        private const int MAX_COUNT = 10;

        private static TextureQueue s_instance;
        private TextureQueue() { }
        public static TextureQueue GetInstance() 
        {
            if (s_instance == null)
            {
                s_instance = new TextureQueue();
                s_instance.Initialize();
            }

            return s_instance;
        }

        private TextItemBase[] m_queue;
        private int m_enIndex;
        private int m_deIndex;
        private int m_count;

        /// <summary>
        /// The setter caps values at MAX_COUNT, the array length, so setting 15 stores 10. A value
        /// of 0 or less makes every TryEnQueue fail.
        /// </summary>
        public int MaxCount 
        { 
            get
            {
                return m_count;
            }
            set
            {
                if (value>MAX_COUNT)
                {
                    m_count = MAX_COUNT;
                }
                else
                {
                    m_count = value;
                }
            }
        }

        private void Initialize()
        {
            // The default batch size is 3 items.
            m_count = 3;
            m_enIndex = 0;
            m_deIndex = 0;
            m_queue = new TextItemBase[MAX_COUNT];
        }

        public bool TryEnQueue(TextItemBase item)
        {
            // The test is against the total enqueued this round, not the items still waiting.
            // Dequeuing does not free room until the queue is drained and reset.
            if (m_enIndex < m_count)
            {
                item.TextureState = TextureState.Preparing;
                m_queue[m_enIndex++] = item;
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool TryDequeue(out TextItemBase item)
        {
            if (m_deIndex < m_enIndex)
            {
                item = m_queue[m_deIndex++];
                return true;
            }
            else
            {
                // An empty dequeue is what starts a new round: both indexes go back to 0.
                item = null;

                m_enIndex = 0;
                m_deIndex = 0;

                return false;
            }
        }

    }
}
