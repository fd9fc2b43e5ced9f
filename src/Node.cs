/*
 * Serializable grid coordinate (i, j); graphIndex stays -1 unless the three-argument constructor
 * sets it.
 */
using System;

[Serializable]
public class Node
{
	public int i;
	public int j;
	public int graphIndex = -1;
	
	public Node (int i, int j)
	{
		this.i = i;
		this.j = j;
	}
	
	public Node (int i, int j, int index)
	{
		this.i = i;
		this.j = j;
		this.graphIndex = index;
	}
}
