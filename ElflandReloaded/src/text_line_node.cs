/*
 * Singly linked list node holding one text line, chained through next.
 */
namespace ElflandReloaded {
	using System;

	public class text_line_node {
		public String text ; 
		public sbyte question ;
		public byte font_type ;
		public text_line_node next ;
		
		public text_line_node() {
		}
	}
}
