namespace Main.VoiceAssistantShareService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MySoapHeader : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string userNameField;
        
        private string passwordField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
                this.RaisePropertyChanged("UserName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
                this.RaisePropertyChanged("Password");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
                this.RaisePropertyChanged("AnyAttr");
            }
        }
        
        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetShareNetworkPath", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetShareNetworkPathRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public MySoapHeader MySoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] bytes;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string fileExtName;
        
        /// <remarks/>
        public GetShareNetworkPathRequest() {
        }
        
        /// <remarks/>
        public GetShareNetworkPathRequest(MySoapHeader MySoapHeader, byte[] bytes, string fileExtName) {
            this.MySoapHeader = MySoapHeader;
            this.bytes = bytes;
            this.fileExtName = fileExtName;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetShareNetworkPathResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetShareNetworkPathResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string GetShareNetworkPathResult;
        
        /// <remarks/>
        public GetShareNetworkPathResponse() {
        }
        
        /// <remarks/>
        public GetShareNetworkPathResponse(string GetShareNetworkPathResult) {
            this.GetShareNetworkPathResult = GetShareNetworkPathResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="VoiceAssistantShareService.SharePictureSoap")]
    public interface SharePictureSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetShareNetworkPath", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Main.VoiceAssistantShareService.GetShareNetworkPathResponse GetShareNetworkPath(Main.VoiceAssistantShareService.GetShareNetworkPathRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface SharePictureSoapChannel : Main.VoiceAssistantShareService.SharePictureSoap, System.ServiceModel.IClientChannel {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SharePictureSoapClient : System.ServiceModel.ClientBase<Main.VoiceAssistantShareService.SharePictureSoap>, Main.VoiceAssistantShareService.SharePictureSoap {
        
        /// <remarks/>
        public SharePictureSoapClient() {
        }
        
#if NETFRAMEWORK
        /// <remarks/>
        public SharePictureSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <remarks/>
        public SharePictureSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public SharePictureSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
#endif
        
        /// <remarks/>
        public SharePictureSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Main.VoiceAssistantShareService.GetShareNetworkPathResponse Main.VoiceAssistantShareService.SharePictureSoap.GetShareNetworkPath(Main.VoiceAssistantShareService.GetShareNetworkPathRequest request) {
            return base.Channel.GetShareNetworkPath(request);
        }
        
        /// <remarks/>
        public string GetShareNetworkPath(Main.VoiceAssistantShareService.MySoapHeader MySoapHeader, byte[] bytes, string fileExtName) {
            Main.VoiceAssistantShareService.GetShareNetworkPathRequest inValue = new Main.VoiceAssistantShareService.GetShareNetworkPathRequest();
            inValue.MySoapHeader = MySoapHeader;
            inValue.bytes = bytes;
            inValue.fileExtName = fileExtName;
            Main.VoiceAssistantShareService.GetShareNetworkPathResponse retVal = ((Main.VoiceAssistantShareService.SharePictureSoap)(this)).GetShareNetworkPath(inValue);
            return retVal.GetShareNetworkPathResult;
        }
    }
}
