/*
 * Holds a contact's name and phone number. Both are set once in the constructor and are only read
 * back through the two getters.
 */
using System;

public class HSPAddressBookPersonalInfo
{
	private String _name;
	private String _phoneNo;
	
	public HSPAddressBookPersonalInfo(String name, String phoneNo)
	{
		_name = name;
		_phoneNo = phoneNo;
	}
	
	public String GetName()
	{
		return _name;
	}
	
	public String GetPhoneNo()
	{
		return _phoneNo;
	}
}
