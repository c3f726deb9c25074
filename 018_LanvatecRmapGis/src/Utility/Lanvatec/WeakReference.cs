using System;
namespace Lanvatec.Rmap.Gis.Utility.Lanvatec
{
  public class WeakReference<T> : WeakReference where T : class
  {
    public WeakReference(T target)
      : base(target)
    {
    }

#if !NETCF
    public WeakReference(T target, bool trackResurrection)
      : base(target, trackResurrection)
    {
    }
#endif

    public T Target
    {
      get
      {
        return (T)base.Target;
      }
      set
      {
        base.Target = value;
      }
    }

    public static implicit operator WeakReference<T>(T target)
    {
      if (target == null)
        throw new ArgumentNullException("target");

      return new WeakReference<T>(target);
    }

    public static implicit operator T(WeakReference<T> reference)
    {
      if (reference != null)
        return reference.Target;

      return null;
    }
  }
}
