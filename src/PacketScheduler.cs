using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Reads strips from a compressed file into one queue per projector and keeps the queues
/// filled from a background thread while they are drained.
/// </summary>
internal class PacketScheduler
{
    /* how many strips the queues hold together when full */
    private int m_Capacity;
    private int m_ElementsCount;
    private StripFileReader m_Reader;
    /* m_Queues[i] holds the strips read for the i-th projector */
    private Queue<ColorStrip>[] m_Queues;
    /* m_RefillSignal used to alert the thread that it's time to refill the queues */
    private AutoResetEvent m_RefillSignal;
    private bool m_ScheduleDone;
    /* Thread used as an asynchronous loader */
    private Thread m_Thread;
    private int m_FrameRate;
    private string m_FileName;
    private int m_ProjectorCount;
    private int m_TtlCount;
    private int m_DmxCount;
    private int[] m_DmxChannelCounts;
    /* number of strips currently waiting in the queues */
    private int m_QueuedCount;
    private List<HeaderEntry>[] m_TtlEvents;
    private List<DataBlock>[] m_DmxEvents;
    /* schedule entries, sorted by file position */
    private List<IntVector3> m_Schedule;
    /* index of the next schedule entry to read */
    private int m_NextEntry;
    private bool m_TimeToStop;

    public PacketScheduler(string fileName, int frameRate, int projectorCount, int ttlCount, int dmxCount, int[] dmxChannelCounts)
    {
        /* apply inputs */
        m_FileName = fileName;
        m_FrameRate = frameRate; 
        m_ProjectorCount = projectorCount;
        m_TtlCount = ttlCount;
        m_DmxCount = dmxCount;
        m_DmxChannelCounts = dmxChannelCounts;

        /* initialize other data */
        if (frameRate == 0)
        {
            frameRate = 60;
        }

        // With frameRate 60 the queues hold 600 strips together when full, and m_ElementsCount
        // is 600 - 240 = 360. The zero check above replaces only the local copy, so
        // m_FrameRate keeps the 0 that was passed in.
        m_Capacity        = 10*frameRate; 
        m_ElementsCount   = m_Capacity - frameRate*4;
        m_Queues          = new Queue<ColorStrip>[projectorCount];
        for (int i = 0; i < projectorCount; i++)
        {
            m_Queues[i] = new Queue<ColorStrip>();
        }
        m_Schedule   = new List<IntVector3>();
        m_TtlEvents            = new List<HeaderEntry>[ttlCount];
        for (int i = 0; i < ttlCount; i++)
        {
            m_TtlEvents[i]     = new List<HeaderEntry>();
        }
        m_DmxEvents          = new List<DataBlock>[dmxCount];
        for (int i = 0; i < dmxCount; i++)
        {
            m_DmxEvents[i]   = new List<DataBlock>();
        }
        m_RefillSignal = new AutoResetEvent(false);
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
        m_NextEntry = 0;
        int index = 0;
        foreach (IntVector3 entry in m_Schedule)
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
                m_NextEntry = index;
            }
            index++;
        }

        if (m_Thread != null)
        {
            m_TimeToStop = true;
            m_RefillSignal.Set();
            m_Thread.Join();
            // The flag has to be cleared before a new thread starts, or that thread would return
            // on its first wake-up.
            m_TimeToStop = false;
            m_Thread = null;
        }
        // A file without projector entries has nothing to queue.
        m_ScheduleDone = m_Schedule.Count == 0;
        m_Reader.SeekToMark(position);
        foreach (Queue<ColorStrip> queue in m_Queues)
        {
            queue.Clear();
        }
        m_QueuedCount = 0;
        while (m_QueuedCount < m_Capacity && !m_ScheduleDone)
        {
            ColorStrip strip = m_Reader.ReadStrip();
            strip.Rank = m_Schedule[m_NextEntry].CoordY;
            m_Queues[m_Schedule[m_NextEntry].CoordX].Enqueue(strip);
            m_QueuedCount++;
            m_NextEntry++;
            if (m_NextEntry == m_Schedule.Count)
            {
                m_ScheduleDone = true;
            }
        }
        m_RefillSignal.Reset();
        // The loader runs only when the queues were filled to capacity. If the schedule ran out
        // first, m_ScheduleDone is already true and no thread is needed.
        if (m_QueuedCount == m_Capacity)
        {
            m_Thread = new Thread(new ThreadStart(this.LoaderLoop));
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
        m_Reader = new StripFileReader();
        m_Reader.LoadCompressed(m_FileName);
        for (int group = 0; group < m_TtlCount; group++)
        {
            int count = m_Reader.ReadInt();
            m_TtlEvents[group] = m_Reader.ReadHeaderEntries(count);
        }
        for (int lane = 0; lane < m_DmxCount; lane++)
        {
            int count = m_Reader.ReadInt();
            m_DmxEvents[lane] = m_Reader.ReadDataBlocks(count, m_DmxChannelCounts[lane]);
        }
        for (int queue = 0; queue < m_ProjectorCount; queue++)
        {
            int count = m_Reader.ReadInt();
            for (int j = 0; j < count; j++)
            {
                int rank = m_Reader.ReadInt();
                int position = m_Reader.ReadInt();
                m_Schedule.Add(new IntVector3(queue, rank, position));
            }
        }
        // Strips lie in the file in position order, so entries are sorted by position and each
        // ReadStrip belongs to the next entry. Strip i goes to the lane and rank of entry i.
        m_Schedule.Sort(new Comparison<IntVector3>(CompareByPosition));
        // Refill seeks relative to this mark, which sits just past the header tables.
        m_Reader.MarkPosition();
        m_ScheduleDone = m_Schedule.Count == 0;
        while (m_QueuedCount < m_Capacity && !m_ScheduleDone)
        {
            ColorStrip strip = m_Reader.ReadStrip();
            strip.Rank = m_Schedule[m_NextEntry].CoordY;
            m_Queues[m_Schedule[m_NextEntry].CoordX].Enqueue(strip);
            m_QueuedCount++;
            m_NextEntry++;
            if (m_NextEntry == m_Schedule.Count)
            {
                m_ScheduleDone = true;
            }
        }
        m_RefillSignal.Reset();
        if (m_QueuedCount == m_Capacity)
        {
            m_Thread = new Thread(new ThreadStart(this.LoaderLoop));
            m_Thread.Name = StringTable.dlf(30143);
            /* make a background thread */
            m_Thread.IsBackground = true;
            /* start the file reading thread */
            m_Thread.Start();
        }
    }

    public List<HeaderEntry>[] TtlEvents
    {
        get { return m_TtlEvents; }
        set { m_TtlEvents = value; }
    }

    public List<DataBlock>[] DmxEvents
    {
        get { return m_DmxEvents; }
        set { m_DmxEvents = value; }
    }

    /// <summary>
    /// Stops a running loader thread and closes the reader, then reads the file again from the
    /// start into empty queues.
    /// </summary>
    public void Reset()
    {
        Stop();
        m_TimeToStop = false;
        m_Schedule.Clear();
        foreach (Queue<ColorStrip> queue in m_Queues)
        {
            queue.Clear();
        }
        m_QueuedCount = 0;
        m_NextEntry = 0;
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
        while (!m_ScheduleDone && m_QueuedCount == 0)
        {
            Thread.Sleep(0);
        }
        if (m_Queues[queueId].Count > 0)
        {
            lock (m_Queues[queueId])
            {
                strip = m_Queues[queueId].Dequeue();
                Interlocked.Decrement(ref m_QueuedCount);
            }
            /* let the loader thread top the queues up again */
            m_RefillSignal.Set();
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
            m_RefillSignal.Set();
            m_Thread.Join();
            m_Thread = null;
        }
        if (m_Reader != null)
        {
            m_Reader.Close();
        }
    }

    private void LoaderLoop()
    {
        bool reachedEnd = false;
        while (!reachedEnd)
        {
            m_RefillSignal.WaitOne();
            if (m_TimeToStop)
            {
                return;
            }
            // m_QueuedCount may fall further while this loop runs, so one pass tops up only what
            // was missing when the signal arrived. Later dequeues set the signal again.
            int missing = m_Capacity - m_QueuedCount;
            int added = 0;
            do
            {
                ColorStrip strip = m_Reader.ReadStrip();
                strip.Rank = m_Schedule[m_NextEntry].CoordY;
                Queue<ColorStrip> queue = m_Queues[m_Schedule[m_NextEntry].CoordX];
                lock (queue)
                {
                    queue.Enqueue(strip);
                }
                Interlocked.Increment(ref m_QueuedCount);
                added++;
                m_NextEntry++;
                if (m_NextEntry == m_Schedule.Count)
                {
                    reachedEnd = true;
                    break;
                }
            } while (added < missing);
            if (reachedEnd)
            {
                m_ScheduleDone = true;
            }
        }
    }
}
