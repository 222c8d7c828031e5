using System.Windows;
using CloudDriveUI.DataInfo;
using System;

using Microsoft.VisualBasic.CompilerServices;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Markup;
using Binding;

namespace CloudDriveUI.UI
{
  [DesignerGenerated]
  internal sealed class EnumerateFolders : Window, IComponentConnector
  {
    private FolderDataInfo _SelectedItem;
    [AccessedThroughProperty("SetCacheSize")]
    private EnumerateFolders _SetCacheSize;
    [AccessedThroughProperty("PanelMain")]
    private Grid _PanelMain;
    [AccessedThroughProperty("TreeViewFolders")]
    private TreeView _TreeViewFolders;
    [AccessedThroughProperty("PanelConnect")]
    private Border _PanelConnect;
    [AccessedThroughProperty("ButtonSelect")]
    private Button _ButtonSelect;
    private bool _contentLoaded;

    public FolderDataInfo SelectedItem
    {
      get
      {
        return this._SelectedItem;
      }
      set
      {
        this._SelectedItem = value;
      }
    }

    public EnumerateFolders()
    {
      this.SelectedItem = null;
      this.InitializeComponent();
      WindowStateManager.Register(this, new double?(), new double?(), false);
      WindowTracker.Register(this);
    }

    private void ButtonSelect_Click(object sender, RoutedEventArgs e)
    {
      this.DialogResult = new bool?(true);
      this.Close();
    }

    private void TreeViewFolders_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      FolderDataInfo dataNew = e.NewValue as FolderDataInfo;
      if (dataNew != null && dataNew.CanSelect)
      {
        this.ButtonSelect.IsEnabled = true;
        this.SelectedItem = dataNew;
      }
      else
      {
        this.ButtonSelect.IsEnabled = false;
        this.SelectedItem = null;
      }
    }

    internal EnumerateFolders SetCacheSize
    {
      get
      {
        return this._SetCacheSize;
      }
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._SetCacheSize = value;
      }
    }

    internal Grid PanelMain
    {
      get
      {
        return this._PanelMain;
      }
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._PanelMain = value;
      }
    }

    internal TreeView TreeViewFolders
    {
      get
      {
        return this._TreeViewFolders;
      }
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._TreeViewFolders = value;
      }
    }

    internal Border PanelConnect
    {
      get
      {
        return this._PanelConnect;
      }
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._PanelConnect = value;
      }
    }

    internal Button ButtonSelect
    {
      get
      {
        return this._ButtonSelect;
      }
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._ButtonSelect = value;
      }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      Application.LoadComponent((object) this, new Uri("/CloudDrive.UI;component/ui/enumeratefolders.xaml", UriKind.Relative));
    }

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DebuggerNonUserCode]
    public void Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.SetCacheSize = (EnumerateFolders) target;
          break;
        case 2:
          this.PanelMain = (Grid) target;
          break;
        case 3:
          this.TreeViewFolders = (TreeView) target;
          this.TreeViewFolders.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(this.TreeViewFolders_SelectedItemChanged);
          break;
        case 4:
          this.PanelConnect = (Border) target;
          break;
        case 5:
          this.ButtonSelect = (Button) target;
          this.ButtonSelect.Click += new RoutedEventHandler(this.ButtonSelect_Click);
          break;
        default:
          this._contentLoaded = true;
          break;
      }
    }
  }
}
