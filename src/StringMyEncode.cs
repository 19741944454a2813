/*
 * Shifts each character of a string by the matching character of a repeating key, and deEncode
 * shifts it back. Character i uses key[i % key length], so the key repeats for inputs longer than
 * it.
 */
using UnityEngine;
using System.Text;

public class StringMyEncode : MonoBehaviour {
	static string key = "136269875412539541122489762541366987412536952152358215612646124696171332165465491349135691167156414165";
	
	/*工具方法部分*/
	static  public string encode(string str){
		int strLen = str.Length;
		int keyLen = key.Length;
		
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < strLen; ++i){
			char c1 = str[i];
			char c2 = key[i % keyLen];
			sb.Append(encode(c1,c2));
		}
		return sb.ToString();
	}
	static  public string deEncode(string str){
		int strLen = str.Length;
		int keyLen = key.Length;
		
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < strLen; ++i){
			char c1 = str[i];
			char c2 = key[i % keyLen];
			sb.Append(deEncode(c1,c2));
		}
		return sb.ToString();
	}
	
	static char encode(char c1 , char c2){
		return (char)(c1 + c2);
	}
	static char deEncode(char c1 , char c2){
		// Example: 65 with a key char of 49 encodes to 114, and deEncode(114, 49) gives 65 again.
		// When the key char is greater than the input char, 256 is added before subtracting.
		if(c2 > c1)
			return (char)(c1 + 256 - c2);
		return (char)(c1 - c2);
	}
}
