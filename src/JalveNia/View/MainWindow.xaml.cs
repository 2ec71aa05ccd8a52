#pragma warning disable 1591

namespace JalveNia.View {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using JalveNia.Controls;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.DataGrid PingDataGrid;
        
        internal JalveNia.Controls.ScannerView scanView;
        
        internal System.Windows.Controls.TextBox txtStartTime;
        
        internal System.Windows.Controls.TextBox txtStopTime;
        
        internal System.Windows.Controls.TextBox txtTime;
        
        internal System.Windows.Controls.Button btnClearData;
        
        internal System.Windows.Controls.Button btnSaveData;
        
        internal System.Windows.Controls.Grid grid1;
        
        internal System.Windows.Controls.Menu mnMain;
        
        internal System.Windows.Controls.MenuItem PingTest;
        
        internal System.Windows.Controls.MenuItem WIFIscan;
        
        internal System.Windows.Controls.TabControl TabControl1;
        
        internal System.Windows.Controls.TextBox txtPingInterval;
        
        internal System.Windows.Controls.TextBox txtPingNum;
        
        internal System.Windows.Controls.TextBox txtPingTTL;
        
        internal System.Windows.Controls.ComboBox PingDataSize;
        
        internal System.Windows.Controls.TextBox txtPingTimeout;
        
        internal System.Windows.Controls.ComboBox IsCbForeverPingEnable;
        
        internal System.Windows.Controls.ComboBoxItem cmbPing;
        
        internal System.Windows.Controls.ComboBoxItem cmbNoPing;
        
        internal System.Windows.Controls.TextBox txtPingDhcpInitialAddress;
        
        internal System.Windows.Controls.TextBox txtPingIPNum;
        
        internal System.Windows.Controls.TextBox txtPingIP;
        
        internal System.Windows.Controls.Button btnAddIP;
        
        internal System.Windows.Controls.ListBox lbCheckBox;
        
        internal System.Windows.Controls.Button btnPingStart;
        
        internal System.Windows.Controls.Button btnPingStop;
        
        internal System.Windows.Controls.TabControl TabControl2;
        
        internal System.Windows.Controls.Grid gridTime;
        
        internal JalveNia.Controls.TimeGraph timeGrap;
        
        internal System.Windows.Controls.Grid gridChannel;
        
        internal JalveNia.Controls.ChannelView channelView;
        
        internal System.Windows.Controls.Button btnScanWiFi;
        
        internal System.Windows.Controls.Button btnStopScanWiFi;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// MainWindow
        /// </summary>
        public MainWindow() {
            this.InitializeComponent();
            
            this.Unloaded += new System.Windows.RoutedEventHandler((sender, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this));
        }
        
        private void Window_Closed(object sender, System.EventArgs e) {
            if (this.scanView._sc != null)
            {
                this.scanView._sc.StopScanning();
                this.scanView._sc.Dispose();
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/JalveNia;component/view/main.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            ((JalveNia.View.MainWindow)(target)).Closed += new System.EventHandler(this.Window_Closed);
            return;
            case 2:
            this.PingDataGrid = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 3:
            this.scanView = ((JalveNia.Controls.ScannerView)(target));
            return;
            case 4:
            this.txtStartTime = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            this.txtStopTime = ((System.Windows.Controls.TextBox)(target));
            return;
            case 6:
            this.txtTime = ((System.Windows.Controls.TextBox)(target));
            return;
            case 7:
            this.btnClearData = ((System.Windows.Controls.Button)(target));
            return;
            case 8:
            this.btnSaveData = ((System.Windows.Controls.Button)(target));
            return;
            case 9:
            this.grid1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 10:
            this.mnMain = ((System.Windows.Controls.Menu)(target));
            return;
            case 11:
            this.PingTest = ((System.Windows.Controls.MenuItem)(target));
            return;
            case 12:
            this.WIFIscan = ((System.Windows.Controls.MenuItem)(target));
            return;
            case 13:
            this.TabControl1 = ((System.Windows.Controls.TabControl)(target));
            return;
            case 14:
            this.txtPingInterval = ((System.Windows.Controls.TextBox)(target));
            return;
            case 15:
            this.txtPingNum = ((System.Windows.Controls.TextBox)(target));
            return;
            case 16:
            this.txtPingTTL = ((System.Windows.Controls.TextBox)(target));
            return;
            case 17:
            this.PingDataSize = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 18:
            this.txtPingTimeout = ((System.Windows.Controls.TextBox)(target));
            return;
            case 19:
            this.IsCbForeverPingEnable = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 20:
            this.cmbPing = ((System.Windows.Controls.ComboBoxItem)(target));
            return;
            case 21:
            this.cmbNoPing = ((System.Windows.Controls.ComboBoxItem)(target));
            return;
            case 22:
            this.txtPingDhcpInitialAddress = ((System.Windows.Controls.TextBox)(target));
            return;
            case 23:
            this.txtPingIPNum = ((System.Windows.Controls.TextBox)(target));
            return;
            case 24:
            this.txtPingIP = ((System.Windows.Controls.TextBox)(target));
            return;
            case 25:
            this.btnAddIP = ((System.Windows.Controls.Button)(target));
            return;
            case 26:
            this.lbCheckBox = ((System.Windows.Controls.ListBox)(target));
            return;
            case 27:
            this.btnPingStart = ((System.Windows.Controls.Button)(target));
            return;
            case 28:
            this.btnPingStop = ((System.Windows.Controls.Button)(target));
            return;
            case 29:
            this.TabControl2 = ((System.Windows.Controls.TabControl)(target));
            return;
            case 30:
            this.gridTime = ((System.Windows.Controls.Grid)(target));
            return;
            case 31:
            this.timeGrap = ((JalveNia.Controls.TimeGraph)(target));
            return;
            case 32:
            this.gridChannel = ((System.Windows.Controls.Grid)(target));
            return;
            case 33:
            this.channelView = ((JalveNia.Controls.ChannelView)(target));
            return;
            case 34:
            this.btnScanWiFi = ((System.Windows.Controls.Button)(target));
            return;
            case 35:
            this.btnStopScanWiFi = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
