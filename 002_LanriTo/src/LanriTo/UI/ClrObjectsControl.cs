/*
 * Shows per-class .NET object statistics from a snapshot database in a virtual-mode list view,
 * reading rows page by page through ClrClassReader in the chosen sort mode and order. UpdateView
 * stores the snapshot and sets the total row count. The list view then raises CacheVirtualItems
 * and RetrieveVirtualItem, which fill _itemCache through FillCache and serve rows from it by
 * offset. A column click changes _sortColumn and _sortOrder and drops the cache, so later requests
 * reload in the new order. Initialize must run before UpdateView, because UpdateView reads
 * _sortColumn.Index and the row handlers use _deleakerControl.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using LanriTo;
using LanriTo.SnapshotDb;

namespace LanriTo.UI {
  public partial class ClrObjectsControl : UserControl, IHostedByDeleakerControl {
    public ClrObjectsControl() {
      InitializeComponent();

      // GetSortMode looks up the current sort column in this map to choose the reader's sort mode.
      _columnHeaderToClrClassSortMode[columnHeaderClassName] = ClrClassSortMode.ClassName;
      _columnHeaderToClrClassSortMode[columnHeaderCount] = ClrClassSortMode.Count;
      _columnHeaderToClrClassSortMode[columnHeaderTotalSize] = ClrClassSortMode.TotalSize;
      _columnHeaderToClrClassSortMode[columnHeaderPid] = ClrClassSortMode.ProcessId;
    }

    public void Initialize( DeleakerControl DeleakerControl ) {
      _deleakerControl = DeleakerControl;

      // Initialize the label displayed when no .Net objects are present
      _labelNoLeaks.AutoSize = true;
      _labelNoLeaks.Text = "No .Net objects found";
      _labelNoLeaks.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // Centres the label horizontally and places its top just below the header row, so it sits
      // where the first row would be.
      _labelNoLeaks.Location = new System.Drawing.Point( listViewObjects.Width / 2 - _labelNoLeaks.Width / 2, ListViewExtensions.GetListViewHeaderHeight( listViewObjects ) );
      _labelNoLeaks.Font = new System.Drawing.Font( _labelNoLeaks.Font.FontFamily, _labelNoLeaks.Font.SizeInPoints * 1.5F, FontStyle.Bold, GraphicsUnit.Point );
      _labelNoLeaks.Visible = false;

      listViewObjects.Controls.Add( _labelNoLeaks );

      // Sort by TotalSize by default
      SortObjectsListView( columnHeaderTotalSize );
    }

    /// <summary>
    /// An explicit order is taken as given; SortOrder.None toggles or picks a default. With no
    /// column sorted yet, clicking Count gives Descending, and clicking Count again gives
    /// Ascending; moving to Class Name then gives Ascending.
    /// </summary>
    private void SortObjectsListView( ColumnHeader column, SortOrder sortOrder ) {
      if ( sortOrder != SortOrder.None ) {
        _sortOrder = sortOrder;
      } else {
        if ( _sortColumn == column ) {
          _sortOrder = ( _sortOrder == SortOrder.Ascending ) ? SortOrder.Descending : SortOrder.Ascending;
        } else {
          // For Count and TotalSize, user is more interested in biggest values
          if ( _sortColumn == null && ( column == columnHeaderCount || column == columnHeaderTotalSize ) ) {
            _sortOrder = SortOrder.Descending;
          } else {
            _sortOrder = SortOrder.Ascending;
          }
        }
      }

      _sortColumn = column;

      // Cached rows were read in the old order, so they are dropped and the invalidated list
      // requests fresh ones.
      _itemCache = null;
      listViewObjects.Invalidate();
      ListViewExtensions.SetSortIcon( listViewObjects, column.Index, _sortOrder );
    }

    private ClrClassSortMode GetSortMode() {
      ClrClassSortMode sortMode;
      if ( _sortColumn != null && _columnHeaderToClrClassSortMode.TryGetValue( _sortColumn, out sortMode ) ) {
        return sortMode;
      }

      // Used when no column is sorted yet or the column has no entry in the map.
      return ClrClassSortMode.ClassName;
    }

    /// <summary>
    /// Loads the page of Count rows from StartIndex; GetCachedItem subtracts StartIndex again.
    /// </summary>
    private void FillCache( int StartIndex, int Count ) {
      if ( _snapshot == null ) {
        return;
      }

      // The reader returns at most Count rows from StartIndex in the current sort. If there is no
      // snapshot, the existing cache is left unchanged.
      using ( ClrClassReader reader = new ClrClassReader( _snapshot.SnapshotDbPath, _snapshot.Id, "", GetSortMode(), _sortOrder, StartIndex, Count ) ) {
        _itemCache = new List<ClrClassItem>();
        foreach ( ClrClass item in reader ) {
          _itemCache.Add( new ClrClassItem( _deleakerControl.Host.GetLicenseInformation()?._registered == true, this, listViewObjects, item ) );
        }
      }

      // Recorded so that GetCachedItem can turn a list index into a cache slot.
      _cacheStartIndex = StartIndex;
    }

    private ClrClassItem GetCachedItem( int Index ) {
      // For example, with start 200 and 50 cached rows, indexes 200 to 249 are served, and index
      // 230 maps to slot 30.
      if ( _itemCache != null && Index >= _cacheStartIndex && Index < _cacheStartIndex + _itemCache.Count ) {
        return _itemCache[Index - _cacheStartIndex];
      }

      return null;
    }

    internal void UpdateView( Snapshot Snapshot ) {
      _snapshot = Snapshot;

      // We need this hack for VirtualListView to display a new list
      listViewObjects.VirtualListSize = 0;
      listViewObjects.Invalidate();

      if ( _snapshot == null ) {
        return;
      }

      listViewObjects.Focus();

      // Get the total count to populate the list
      int total = SnapshotDb.Utils.GetClrObjectsCount( _snapshot.SnapshotDbPath, _snapshot.Id );

      // HACK: resetting the VirtualMode and doing invalidate are needed to trigger a RetrieveVirtualItem 
      // event on a Win7 box
      listViewObjects.VirtualMode = false;
      listViewObjects.VirtualMode = true;

      // to make sure the sort icon is right
      ListViewExtensions.SetSortIcon( listViewObjects, _sortColumn.Index, _sortOrder );

      _itemCache = null;
      // The row count comes from the database total, and the list view requests rows from 0 up to
      // total minus 1.
      listViewObjects.VirtualListSize = total;
      listViewObjects.Invalidate();

      // Select the first item
      if ( listViewObjects.Items.Count > 0 ) {
        listViewObjects.SelectedIndices.Clear();
        listViewObjects.SelectedIndices.Add( 0 );
      }

      // The "no objects" label is shown only when the snapshot holds no rows.
      _labelNoLeaks.Visible = ( 0 == listViewObjects.VirtualListSize );
    }

    private void listViewObjects_ColumnClick( object sender, ColumnClickEventArgs e ) {
      SortObjectsListView( listViewObjects.Columns[e.Column] );
    }

    private void SortObjectsListView( ColumnHeader column ) {
      SortObjectsListView( column, SortOrder.None );
    }

    private void listViewObjects_CacheVirtualItems( object sender, CacheVirtualItemsEventArgs e ) {
      // With a cache starting at 0 that holds 256 rows, a request for 10 to 40 is served from it.
      // A request for 250 to 270 reloads 21 rows starting at 250.
      if ( _itemCache != null && e.StartIndex >= _cacheStartIndex && e.EndIndex < ( _cacheStartIndex + _itemCache.Count ) ) {
        return;
      }

      FillCache( e.StartIndex, e.EndIndex - e.StartIndex + 1 );
    }

    private void listViewObjects_RetrieveVirtualItem( object sender, RetrieveVirtualItemEventArgs e ) {
      _deleakerControl.Host.Log( String.Format( "ENTER listViewObjects_RetrieveVirtualItem, index = {0}", e.ItemIndex ) );

      ClrClassItem item = GetCachedItem( e.ItemIndex );
      if ( item == null ) {
        // On a miss, loads up to 256 rows starting at the requested index. If the index is still
        // absent, for example because fewer rows came back, a placeholder with id -1 is shown
        // instead.
        FillCache( e.ItemIndex, 0x100 );
        _deleakerControl.Host.Log( String.Format( "Cache is ready, start = {0}, count = {1}", _cacheStartIndex, _itemCache.Count ) );
        item = GetCachedItem( e.ItemIndex );
        if ( item == null ) {
          _deleakerControl.Host.Log( String.Format( "Item index = {0} still is not in the cache: start = {1}, count = {2}", e.ItemIndex, _cacheStartIndex, _itemCache.Count ) );
          item = new ClrClassItem( _deleakerControl.Host.GetLicenseInformation()?._registered == true, this, listViewObjects, new ClrClass( -1, "<Unknown>", 0, 0, 0 ) );
        }
      }

      e.Item = item;
      _deleakerControl.Host.Log( "EXIT listViewObjects_RetrieveVirtualItem" );
    }

    private ClrObjectsControlComWrapper _comWrapper;
    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public LanriTo.Automation.IClrObjectsControl ComWrapper {
      get {
        if ( _comWrapper == null ) {
          _comWrapper = new ClrObjectsControlComWrapper( this );
        }

        return _comWrapper;
      }
    }

    //
    // Exposes IClrObjectsControl
    //
    internal int IClrObjectsList_get_Count() {
      return listViewObjects.VirtualListSize;
    }

    internal LanriTo.Automation.IClrObjectListItem IClrObjectsList_get_Item( int index ) {
      // In virtual mode, Items[index] is produced by RetrieveVirtualItem, so the cast matches the
      // items that handler supplies.
      return (ClrClassItem)listViewObjects.Items[index];
    }

    private DeleakerControl _deleakerControl;

    private Snapshot _snapshot;
    internal Snapshot Snapshot { get { return _snapshot; } }

    /// <summary>
    /// Replaced by the first call to SortObjectsListView, which Initialize makes.
    /// </summary>
    private SortOrder _sortOrder = SortOrder.Descending;
    private ColumnHeader _sortColumn;

    private Label _labelNoLeaks = new Label();

    private Dictionary<ColumnHeader, ClrClassSortMode> _columnHeaderToClrClassSortMode = new Dictionary<ColumnHeader, ClrClassSortMode>();

    #region Cache
    /// <summary>
    /// List index of the first entry in _itemCache. It is only meaningful while _itemCache is not
    /// null.
    /// </summary>
    int _cacheStartIndex;
    List<ClrClassItem> _itemCache = null;
    #endregion
  }
}
