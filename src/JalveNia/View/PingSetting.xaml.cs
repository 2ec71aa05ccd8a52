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
    
    
    /// <summary>
    /// PingSetting
    /// </summary>
    public class PingSetting : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        internal JalveNia.View.PingSetting pingSettingView;
        
        internal System.Windows.Controls.TextBox txtPingInterval;
        
        internal System.Windows.Controls.TextBox txtPingNum;
        
        internal System.Windows.Controls.RadioButton rbPingDataSize32;
        
        internal System.Windows.Controls.RadioButton rbPingDataSize512;
        
        internal System.Windows.Controls.TextBox txtPingTTL;
        
        internal System.Windows.Controls.TextBox txtPingDhcpInitialAddress;
        
        internal System.Windows.Controls.TextBox txtPingIPNum;
        
        internal System.Windows.Controls.TextBox txtPingTimeout;
        
        internal System.Windows.Controls.Button btnSavePingData;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// PingSetting
        /// </summary>
        public PingSetting() {
            this.InitializeComponent();
            
            this.Unloaded += new System.Windows.RoutedEventHandler((sender, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this));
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
            System.Uri resourceLocater = new System.Uri("/JalveNia;component/view/pingsetting.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.pingSettingView = ((JalveNia.View.PingSetting)(target));
            return;
            case 2:
            this.txtPingInterval = ((System.Windows.Controls.TextBox)(target));
            return;
            case 3:
            this.txtPingNum = ((System.Windows.Controls.TextBox)(target));
            return;
            case 4:
            this.rbPingDataSize32 = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 5:
            this.rbPingDataSize512 = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 6:
            this.txtPingTTL = ((System.Windows.Controls.TextBox)(target));
            return;
            case 7:
            this.txtPingDhcpInitialAddress = ((System.Windows.Controls.TextBox)(target));
            return;
            case 8:
            this.txtPingIPNum = ((System.Windows.Controls.TextBox)(target));
            return;
            case 9:
            this.txtPingTimeout = ((System.Windows.Controls.TextBox)(target));
            return;
            case 10:
            this.btnSavePingData = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
