/*
 * Holds a float under a key and calls onChange with the new value only when an assignment actually
 * changes it.
 */
using System;

namespace Exp
{
	public class DataCallback
	{
		public string key;
        public Action<float> onChange;

        float _data = 0;

        public float data
        {
		    get { return _data; }
		    set 
            { 
                if (_data == value) return;
			    _data = value; 
                if (onChange != null) onChange(_data);
		    }
	    }	
	}
}
