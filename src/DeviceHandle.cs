/// <summary>
/// Base for an open device port: it holds the integer Id given at construction, a reference count
/// that the drivers raise in Acquire and lower in Release, and an active flag. Subclasses supply
/// Description and Close, and syncRoot is a lock object for them. The private parameterless
/// constructor forces every subclass to pass a key.
/// </summary>
abstract class DeviceHandle
{
    #region Member Variables

    private int key;
    private int referenceCount;
    protected bool active;
    protected object syncRoot = new object();

    #endregion

    #region Constructors

    private DeviceHandle()
    {
    }

    public DeviceHandle(int key)
    {
        this.key = key;
    }

    #endregion

    #region Methods

    public abstract string Description { get; }

    public abstract void Close();

    #endregion

    #region Properties

    public bool IsActive
    {
        set
        {
            active = value;
        }
        get
        {
            return active;
        }
    }

    public int RefCount
    {
        get
        {
            return referenceCount;
        }
        set
        {
            referenceCount = value;
        }
    }

    public int Id
    {
        get
        {
            return key;
        }
    }

    #endregion
}
