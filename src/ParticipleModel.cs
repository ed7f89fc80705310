/*
 * Data contracts for a response whose status message maps to "msg" and whose list maps to
 * "result", with each item carrying "text" and "type". Constructors called with new set empty
 * strings and an empty list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CommonTools
{
    [DataContract()]
    public class ParticipleModel 
    {
        [DataMember(Name = "msg")]
        public string  statusMsg { get; set; }

        [DataMember(Name = "result")]
        public List<ResultModel> resultList { get; set; }
        public ParticipleModel()
        {
            statusMsg = "";
            resultList = new List<ResultModel>();
        }

    }
    [DataContract()]
    public class ResultModel
    {
        [DataMember(Name = "text")]
        public string  Text { get; set; }

        [DataMember(Name = "type")]
        public string  Type { get; set; }
        public ResultModel()
        {
            Text = "";
            Type = "";
        }

    }
}
