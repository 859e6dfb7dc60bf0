using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Reads strips from a compressed file into one queue per lane and keeps the queues
/// filled from a background thread while they are drained.
/// </summary>
internal class PacketScheduler
{
    /* how many strips the queues hold together when full */
    private int m_VersionTag;
    private int m_ElementsCount;
    private StripFileReader m_ArlConnector;
    /* mQueueId[i] holds the strips read for the i-th lane */
    private Queue<ColorStrip>[] mQueueId;
    /* m_ArlLoadedSignal used to alert the thread that it's time to refill the queues */
    private AutoResetEvent m_ArlLoadedSignal;
    private bool m_ListCompleted;
    /* Thread used as an asynchronous loader */
    private Thread m_Thread;
    private int m_ListThreshold;
    private string m_PakName;
    private int m_QueueCount;
    private int m_GroupCount;
    private int m_LaneCount;
    private int[] m_EntriesPerGroup;
    /* number of strips currently waiting in the queues */
    private int m_QueuedCount;
    private List<HeaderEntry>[] m_CMap;
    private List<DataBlock>[] m_CMapV1;
    /* schedule entries, sorted by file position */
    private List<IntVector3> m_FreshRequests;
    /* index of the next schedule entry to read */
    private int m_ListFirst;
    private bool m_TimeToStop;

    public PacketScheduler(string PakName, int ListThreshold, int QueueCount, int GroupCount, int LaneCount, int[] EntriesPerGroup)
    {
        /* apply inputs */
        m_PakName = PakName;
        m_ListThreshold = ListThreshold; 
        m_QueueCount = QueueCount;
        m_GroupCount = GroupCount;
        m_LaneCount = LaneCount;
        m_EntriesPerGroup = EntriesPerGroup;

        /* initialize other data */
        if (ListThreshold == 0)
        {
            ListThreshold = 60;
        }

        // With ListThreshold 60 the queues hold 600 strips together when full, and m_ElementsCount
        // is 600 - 240 = 360. The zero check above replaces only the local copy, so
        // m_ListThreshold keeps the 0 that was passed in.
        m_VersionTag      = 10*ListThreshold; 
        m_ElementsCount   = m_VersionTag - ListThreshold*4;
        mQueueId          = new Queue<ColorStrip>[QueueCount];
        for (int i = 0; i < QueueCount; i++)
        {
            mQueueId[i] = new Queue<ColorStrip>();
        }
        m_FreshRequests   = new List<IntVector3>();
        m_CMap            = new List<HeaderEntry>[GroupCount];
        for (int i = 0; i < GroupCount; i++)
        {
            m_CMap[i]     = new List<HeaderEntry>();
        }
        m_CMapV1          = new List<DataBlock>[LaneCount];
        for (int i = 0; i < LaneCount; i++)
        {
            m_CMapV1[i]   = new List<DataBlock>();
        }
        m_ArlLoadedSignal = new AutoResetEvent(false);
        Load();
    }

    /// <summary>
    /// Jumps back to the last schedule entry whose rank is at most the given rank, then seeks the
    /// file to that entry's position and rebuilds the queues from there. The loader thread is
    /// stopped before the seek and the clearing so that it never reads from the file or writes to
    /// the queues while they are reset.
    /// </summary>
    public void Refill(int rank)
    {
        int position = 0;
        int lastRank = -1;
        m_ListFirst = 0;
        int index = 0;
        foreach (IntVector3 entry in m_FreshRequests)
        {
            if (entry.CoordY > rank)
            {
                break;
            }
            if (entry.CoordY != lastRank)
            {
                lastRank = entry.CoordY;
                position = entry.CoordZ;
                // The list position of the first entry of this rank, whose strip lies at position.
                m_ListFirst = index;
            }
            index++;
        }

        if (m_Thread != null)
        {
            m_TimeToStop = true;
            m_ArlLoadedSignal.Set();
            m_Thread.Join();
            // The flag has to be cleared before a new thread starts, or that thread would return
            // on its first wake-up.
            m_TimeToStop = false;
            m_Thread = null;
        }
        // A file without projector entries has nothing to queue.
        m_ListCompleted = m_FreshRequests.Count == 0;
        m_ArlConnector.SeekToMark(position);
        foreach (Queue<ColorStrip> queue in mQueueId)
        {
            queue.Clear();
        }
        m_QueuedCount = 0;
        while (m_QueuedCount < m_VersionTag && !m_ListCompleted)
        {
            ColorStrip strip = m_ArlConnector.ReadStrip();
            strip.Rank = m_FreshRequests[m_ListFirst].CoordY;
            mQueueId[m_FreshRequests[m_ListFirst].CoordX].Enqueue(strip);
            m_QueuedCount++;
            m_ListFirst++;
            if (m_ListFirst == m_FreshRequests.Count)
            {
                m_ListCompleted = true;
            }
        }
        m_ArlLoadedSignal.Reset();
        // The loader runs only when the queues were filled to capacity. If the schedule ran out
        // first, m_ListCompleted is already true and no thread is needed.
        if (m_QueuedCount == m_VersionTag)
        {
            m_Thread = new Thread(new ThreadStart(this.ThreadStart_Method));
            m_Thread.Name = StringTable.dlf(30143);
            /* make a background thread */
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }
    }

    private int CompareByPosition(IntVector3 left, IntVector3 right)
    {
        return left.CoordZ - right.CoordZ;
    }

    private void Load()
    {
        m_ArlConnector = new StripFileReader();
        m_ArlConnector.LoadCompressed(m_PakName);
        for (int group = 0; group < m_GroupCount; group++)
        {
            int count = m_ArlConnector.ReadInt();
            m_CMap[group] = m_ArlConnector.ReadHeaderEntries(count);
        }
        for (int lane = 0; lane < m_LaneCount; lane++)
        {
            int count = m_ArlConnector.ReadInt();
            m_CMapV1[lane] = m_ArlConnector.ReadDataBlocks(count, m_EntriesPerGroup[lane]);
        }
        for (int queue = 0; queue < m_QueueCount; queue++)
        {
            int count = m_ArlConnector.ReadInt();
            for (int j = 0; j < count; j++)
            {
                int rank = m_ArlConnector.ReadInt();
                int position = m_ArlConnector.ReadInt();
                m_FreshRequests.Add(new IntVector3(queue, rank, position));
            }
        }
        // Strips lie in the file in position order, so entries are sorted by position and each
        // ReadStrip belongs to the next entry. Strip i goes to the lane and rank of entry i.
        m_FreshRequests.Sort(new Comparison<IntVector3>(CompareByPosition));
        // Refill seeks relative to this mark, which sits just past the header tables.
        m_ArlConnector.MarkPosition();
        m_ListCompleted = m_FreshRequests.Count == 0;
        while (m_QueuedCount < m_VersionTag && !m_ListCompleted)
        {
            ColorStrip strip = m_ArlConnector.ReadStrip();
            strip.Rank = m_FreshRequests[m_ListFirst].CoordY;
            mQueueId[m_FreshRequests[m_ListFirst].CoordX].Enqueue(strip);
            m_QueuedCount++;
            m_ListFirst++;
            if (m_ListFirst == m_FreshRequests.Count)
            {
                m_ListCompleted = true;
            }
        }
        m_ArlLoadedSignal.Reset();
        if (m_QueuedCount == m_VersionTag)
        {
            m_Thread = new Thread(new ThreadStart(this.ThreadStart_Method));
            m_Thread.Name = StringTable.dlf(30143);
            /* make a background thread */
            m_Thread.IsBackground = true;
            /* start the file reading thread */
            m_Thread.Start();
        }
    }

    public List<HeaderEntry>[] Groups
    {
        get { return m_CMap; }
        set { m_CMap = value; }
    }

    public List<DataBlock>[] Lanes
    {
        get { return m_CMapV1; }
        set { m_CMapV1 = value; }
    }

    /// <summary>
    /// A running loader thread is not stopped here before the reader is replaced.
    /// </summary>
    public void Reset()
    {
        if (m_ArlConnector != null)
        {
            m_ArlConnector.Close();
        }
        Load();
    }

    /// <summary>
    /// Returns null when this lane's queue is empty.
    /// </summary>
    public ColorStrip Dequeue(int queueId)
    {
        ColorStrip strip = null;
        // This spins until at least one strip exists somewhere or the schedule has been fully
        // read. The strip can still land in a different queue, and then null is returned.
        while (!m_ListCompleted && m_QueuedCount == 0)
        {
            Thread.Sleep(0);
        }
        if (mQueueId[queueId].Count > 0)
        {
            lock (mQueueId[queueId])
            {
                strip = mQueueId[queueId].Dequeue();
                Interlocked.Decrement(ref m_QueuedCount);
            }
            /* let the loader thread top the queues up again */
            m_ArlLoadedSignal.Set();
        }
        return strip;
    }

    public void Stop()
    {
        if (m_Thread != null)
        {
            // The set wakes a loader blocked in WaitOne so that it can see the stop flag. The
            // reader is closed only after Join, so the thread never reads from a closed file.
            m_TimeToStop = true;
            m_ArlLoadedSignal.Set();
            m_Thread.Join();
            m_Thread = null;
        }
        if (m_ArlConnector != null)
        {
            m_ArlConnector.Close();
        }
    }

    private void ThreadStart_Method()
    {
        bool reachedEnd = false;
        while (!reachedEnd)
        {
            m_ArlLoadedSignal.WaitOne();
            if (m_TimeToStop)
            {
                return;
            }
            // m_QueuedCount may fall further while this loop runs, so one pass tops up only what
            // was missing when the signal arrived. Later dequeues set the signal again.
            int missing = m_VersionTag - m_QueuedCount;
            int added = 0;
            do
            {
                ColorStrip strip = m_ArlConnector.ReadStrip();
                strip.Rank = m_FreshRequests[m_ListFirst].CoordY;
                Queue<ColorStrip> queue = mQueueId[m_FreshRequests[m_ListFirst].CoordX];
                lock (queue)
                {
                    queue.Enqueue(strip);
                }
                Interlocked.Increment(ref m_QueuedCount);
                added++;
                m_ListFirst++;
                if (m_ListFirst == m_FreshRequests.Count)
                {
                    reachedEnd = true;
                    break;
                }
            } while (added < missing);
            if (reachedEnd)
            {
                m_ListCompleted = true;
            }
        }
    }
}
