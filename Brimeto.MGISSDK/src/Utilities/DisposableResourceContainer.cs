namespace Brimeto.MGISSDK.Utilities
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Container that is able to autonomously dispose its resources.
  /// </summary>
  public class DisposableResourceContainer
  {
    /// <summary>
    /// The resources held by the container.
    /// </summary>
    private List<IDisposable> _disposableResources = new List<IDisposable>();

    /// <summary>
    /// Initializes an instance of the DisposableResourceContainer class.
    /// </summary>
    public DisposableResourceContainer()
    { }

    /// <summary>
    /// Adds a disposable resource to the container and returns the added object.
    /// </summary>
    /// <typeparam name="T">A type parameter that derives from IDisposable.</typeparam>
    /// <param name="newResource">The object that is to be added to the container.</param>
    /// <returns>The object that was added.</returns>
    public T Add<T>(T newResource) where T : IDisposable
    { 
      // The same object can be added twice and would then be disposed twice by
      // RemoveAndDisposeAll.
      _disposableResources.Add(newResource);
      return newResource;
    }

    /// <summary>
    /// Removes the disposible resource from the container and disposes it.
    /// </summary>
    /// <typeparam name="T">A type parameter that derives from IDisposable.</typeparam>
    /// <param name="resource">The object that is to be removed and disposed.</param>
    public void RemoveAndDispose<T>(T resource) where T : IDisposable
    {
      // Remove takes out only the first matching entry; the resource is disposed even if it was
      // never added.
      if (resource != null)
      {
        _disposableResources.Remove(resource);
        resource.Dispose();
      }
    }

    /// <summary>
    /// Removes and Disposes all disposible resource in the container.
    /// </summary>
    public void RemoveAndDisposeAll()
    {
      // Resources are disposed in insertion order; an exception leaves the list uncleared.
      foreach (IDisposable resource in _disposableResources)
      {
        resource.Dispose();
      }

      // The list is cleared so a second call does not dispose the same resources again.
      _disposableResources.Clear();
    }
  }
}
