/*
 * Wraps an enumerator object that is driven only through three callbacks (next, reset, close) so
 * it can be used with foreach and using. The wrapper is also its own enumerator: GetEnumerator
 * returns this, so every foreach over one instance shares one position. MoveNext asks the next
 * callback for one item and stops when the reported fetched count is zero. Dispose runs the close
 * callback once and clears the enumerator, after which MoveNext returns false and Reset does
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LanriTo.SnapshotDb
{
  public delegate void DeEnumXXXCloseCallback<TEnum>(TEnum e);
  /// <summary>
  /// The callback must set fetched to the number of items it produced; MoveNext reads zero as the
  /// end of the sequence.
  /// </summary>
  public delegate void DeEnumXXXNextCallback<TEnum, TObj>(TEnum e, out TObj obj, out uint fetched);
  public delegate void DeEnumXXXResetCallback<TEnum>(TEnum e);

  public class DeEnumXXXWrapper<TEnumInterface, TObjectInterface>: IEnumerable<TObjectInterface>, IEnumerator<TObjectInterface>, IDisposable
  {
    private TEnumInterface _enum;
    private TObjectInterface _current;
    private DeEnumXXXCloseCallback<TEnumInterface> _closeCallback;
    private DeEnumXXXNextCallback<TEnumInterface, TObjectInterface> _nextCallback;
    private DeEnumXXXResetCallback<TEnumInterface> _resetCallback;

    public DeEnumXXXWrapper(TEnumInterface enumerator, DeEnumXXXCloseCallback<TEnumInterface> closeCallback,
      DeEnumXXXNextCallback<TEnumInterface, TObjectInterface> nextCallback,
      DeEnumXXXResetCallback<TEnumInterface> resetCallback)
    {
      _enum = enumerator;
      _closeCallback = closeCallback;
      _nextCallback = nextCallback;
      _resetCallback = resetCallback;
    }

    #region IEnumerable

    public IEnumerator<TObjectInterface> GetEnumerator()
    {
      // Returning this means foreach disposes the wrapper itself when the loop ends, which closes
      // the underlying enumerator.
      return this;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this;
    }

    #endregion

    #region IEnumerator<T>

    public TObjectInterface Current
    {
      get
      {
        return _current;
      }
    }

    #endregion

    #region IDisposable

    public void Dispose()
    {
      if (null != _enum)
      {
        _closeCallback(_enum);
        // Clearing the field makes a second Dispose a no-op, for example when foreach and an
        // enclosing using both dispose the wrapper.
        _enum = default(TEnumInterface);
      }
    }

    #endregion

    #region IEnumerator

    object IEnumerator.Current
    {
      get
      {
        return _current;
      }
    }

    public bool MoveNext()
    {
      if (null == _enum)
        return (false);
      uint Fetched;
      TObjectInterface Current;
      _nextCallback(_enum, out Current, out Fetched);
      // When nothing is fetched, _current keeps the previously returned item.
      bool HasNext = 0 != Fetched;
      if (HasNext)
        _current = Current;
      return (HasNext);
    }

    public void Reset()
    {
      if (null != _enum)
        _resetCallback(_enum);
    }

    #endregion
  }
}
