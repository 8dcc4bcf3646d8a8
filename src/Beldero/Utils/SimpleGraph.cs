/*
 * Keeps an undirected-or-directed node graph with lazy deletion: nodes are marked invalid through
 * Valid and stay in lists, where every query skips them, until Cleanup removes them. Clusterize
 * groups linked nodes into clusters by breadth-first growth under a caller predicate. It stores
 * cluster numbers on the nodes, which makes concurrent Clusterize calls on one graph conflict. It
 * then returns a new graph whose nodes are the clusters, linked wherever their members were
 * linked.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Beldero.Utils
{
	//===============================

	// very simple graph where each node has link(s) to other node(s), nothing more nothing less
	public class SimpleGraph<T>
	{
		//===============================
		// Node class
		//===============================

		public class Node
		{
			//===============================
			// Fields
			//===============================

			public T Data;

			/// <summary>
			/// Encodes state in one int: -1 means not in any cluster, 0 means removed (invalid),
			/// and 1 or more is a cluster number.
			/// </summary>
			private int cluster        = -1;
			private List<Node> links   = null;

			//===============================
			// Constructor
			//===============================

			public Node(T data)
			{
				Data = data;
			}

			//===============================
			// Cluster
			//===============================

			public int Cluster
			{
				get
				{
					return cluster;
				}
				set
				{
					// Values below 1 become -1, so Cluster can never mark a node invalid; only
					// Valid = false writes 0.
					cluster = value >= 1? value: -1;
				}
			}

			//===============================
			// Cleanup
			//===============================

			public bool Valid
			{
				get
				{
					return cluster != 0;
				}
				set
				{
					// Assigning true does nothing, so this setter can only invalidate a node.
					if (!value) cluster = 0;
				}
			}

			//===============================

			// enumerates all valid links
			public IEnumerable<Node> Links
			{
				get
				{
					// The list stays null until the first AddLink, so every member checks for null
					// first.
					if (links != null)
						foreach(var node in links)
							if (node.Valid) yield return node;
				}
			}

			//===============================

			public int LinksCount
			{
				get
				{
					if (links == null) return 0;

					var count = 0;
					foreach(var node in links)
						if (node.Valid) ++count;

					return count;
				}
			}

			//===============================

			public void Cleanup()
			{
				if (links == null) return;

				// Walking backwards keeps RemoveAt from shifting entries that are still to be
				// visited.
				for (var i = links.Count-1; i >= 0; --i)
				{
					var node = links[i];

					if (node.Valid) continue;

					links.RemoveAt(i); // invalid node, remove
				}

				// An emptied list goes back to null, matching the lazy allocation in AddLink.
				if (links.Count == 0) links = null;
				else links.TrimExcess();
			}

			//===============================

			public int ClusterLinksCount
			{
				get
				{
					// Counts valid neighbours with the same cluster number; unassigned nodes (-1)
					// count each other as the same cluster.
					if (links == null) return 0;

					var count = 0;
					foreach(var node in links)
						if (node.Valid && node.cluster == cluster) ++count;

					return count;
				}
			}

			//===============================

			public Node Other(Node prev, bool cluster_only = false)
			{
				// Returns the first valid neighbour other than prev, which lets a caller step
				// along a chain. Null means a dead end or no links.
				if (links == null) return null;

				foreach(var node in links)
				{
					if (!node.Valid || node == prev) continue;
					if ((!cluster_only || node.cluster == cluster)) return node;
				}

				return null;
			}

			//===============================

			public Node Other(HashSet<Node> prev, bool cluster_only = false)
			{
				if (links == null) return null;

				foreach(var node in links)
				{
					if (!node.Valid || prev.Contains(node)) continue;
					if ((!cluster_only || node.cluster == cluster)) return node;
				}

				return null;
			}

			//===============================

			public Node FindLink(T data)
			{
				if (links == null) return null;

				foreach(var node in links)
				{
					if (!node.Valid) continue;
					if (node.Data.Equals(data)) return node;
				}

				return null;
			}

			//===============================
			// Links (test)
			//===============================

			public void AddLink(Node node, bool bidirectional = false)
			{
				// Self-links, null and invalid targets are ignored, and Contains keeps links
				// unique. The reverse call passes false, so the recursion stops after one back
				// link.
				if (node == this) return;
				if (node == null) return;
				if (!node.Valid) return;

				if (links == null)
					links = new List<Node>();
				else
					if (links.Contains(node)) return;

				links.Add(node);
				if (bidirectional) node.AddLink(this, false);
			}

			//===============================

			public void RemoveLink(Node node, bool bidirectional = false)
			{
				if (node == this) return;
				if (node == null) return;

				if (links != null) links.Remove(node);
				if (bidirectional) node.RemoveLink(this, false);
			}

			//===============================

			public bool LinkedTo(Node node, bool self_linked = false)
			{
				// A node never holds itself in links, so self-linking is answered by the
				// self_linked flag alone.
				if (node == this) return self_linked;
				if (node == null) return false;
				if (!node.Valid) return false;
				if (links == null) return false;

				foreach(var n in links) if (n == node) return true;

				return false;
			}

			//===============================

			public bool LinkedToAny(IEnumerable<Node> nodes, bool self_linked = false)
			{
				if (links == null) return false;

				foreach(var node in nodes)
				{
					if (!node.Valid) continue;

					if (self_linked && node == this) return true;

					foreach(var n in links) if (n == node) return true;
				}

				return false;
			}

			//===============================

			public bool LinkedToAll(IEnumerable<Node> nodes, bool self_linked = false)
			{
				// Returns false when this node has no links or when nodes holds no valid entry,
				// because linked starts false. An empty input therefore yields false.
				if (links == null) return false;

				var linked = false;
				foreach(var node in nodes)
				{
					if (!node.Valid) continue;

					linked = false;

					if (self_linked && node == this) linked = true;
					else
						foreach(var n in links)
							if (n == node)
							{
								linked = true;
								break;
							}

					if (!linked) return false;
				}

				return linked;
			}
			//===============================
		}

		//===============================
		// Nodes
		//===============================

		private List<Node> nodes = new List<Node>();

		//===============================

		// enumerates all valid nodes
		public IEnumerable<Node> Nodes
		{
			get
			{
				foreach(var node in nodes)
					if (node.Valid) yield return node;
			}
		}

		//===============================

		public int NodesCount
		{
			get
			{
				var count = 0;
				foreach(var node in nodes)
					if (node.Valid) ++count;

				return count;
			}
		}

		//===============================

		public void Cleanup()
		{
			for (var i = nodes.Count-1; i >= 0; --i)
			{
				var node = nodes[i];

				if (node.Valid) node.Cleanup();
				else nodes.RemoveAt(i); // invalid node, remove
			}

			nodes.TrimExcess();
		}

		//===============================

		public Node Add(T data)
		{
			var node = new Node(data);

			nodes.Add(node);

			return node;
		}

		//===============================

		public Node Find(T data)
		{
			foreach(var node in nodes)
			{
				if (!node.Valid) continue;
				if (node.Data.Equals(data)) return node;
			}

			return null;
		}
		//===============================

		public static Node StartingNode(IEnumerable<Node> nodes, bool cluster_only = false)
		{
			// Picks the valid node with the fewest links as a seed, returning at once on a node
			// with zero links, and null when there are no valid nodes. Unless cluster_only is set,
			// it also tracks the fewest same-cluster links and prefers that node if its count is
			// strictly lower. Example: A has 3 links (1 in-cluster) and B has 2 links (2
			// in-cluster); min_node is B with 2, min_cluster_node is A with 1, and A is returned.
			Node min_node = null;
			var min_count = int.MaxValue;

			Node min_cluster_node = null;
			var min_cluster_count = int.MaxValue;

			foreach(var node in nodes)
			{
				if (!node.Valid) continue;

				var clusters_links = node.ClusterLinksCount;
				var links = cluster_only? clusters_links: node.LinksCount;

				if (min_node == null || links < min_count)
				{
					min_node = node;
					min_count = links;

					if (min_count == 0) return min_node;
				}

				if (cluster_only) continue;

				if (min_cluster_node == null || clusters_links < min_cluster_count)
				{
					min_cluster_node = node;
					min_cluster_count = clusters_links;
				}
			}

			if (!cluster_only && min_cluster_count < min_count)
				return min_cluster_node;

			return min_node;
		}
		//===============================

		// part of the cluster algorithm
		//
		//   graph - graph such way so similar data are linked together via nodes i.e. same_data(node_0, node_1) == true for linked nodes
		//   enumerates nodes in graph determining node which is on the edge of current cluster is use & generates f(node_0, node_1, clusters) using succ flag
		public SimpleGraph<List<Node>> ClusterizeData(Func<T, T, bool> same_as, bool successive = true)
		{
			return Clusterize((Node node0, Node node1, List<List<Node>> clusters) =>
			{
				return same_as(node0.Data, node1.Data);
			}, successive);
		}

		public SimpleGraph<List<Node>> ClusterizeData(Func<T, T, List<List<Node>>, bool> same_as, bool successive = true)
		{
			return Clusterize((Node node0, Node node1, List<List<Node>> clusters) =>
			{
				return same_as(node0.Data, node1.Data, clusters);
			}, successive);
		}

		//===============================

		public SimpleGraph<List<Node>> Clusterize(Func<Node, Node, List<List<Node>>, bool> same_as, bool successive = true)
		{
			// The predicate is first called as same_as(seed, seed, clusters) when each cluster
			// starts, so a stateful predicate can reset itself, then once per candidate pair.
			var result = new List<List<Node>>();

			// nodes to cluster: not yet in any cluster
			var nodes = new HashSet<Node>();

			// reset cluster of every valid node
			foreach(var node in Nodes)
			{
				// Resetting every valid node to -1 is required because the scan below treats any
				// other value as already clustered.
				node.Cluster = -1;
				nodes.Add(node);
			}

			var node_on_edge = StartingNode(nodes); // find first node with min link count
			var edge_nodes   = new HashSet<Node>(); // nodes on the edge of current cluster
			int clustersCount = 0;

			while (nodes.Count != 0)
			{
				var cluster       = new List<Node>(); // nodes in cluster
				var cluster_nodes = new HashSet<Node>();

				result.Add(cluster);
				++clustersCount;

				// =========================

				var node0 = node_on_edge;

				same_as(node0, node0, result); // initialize f(...)

				node0.Cluster = clustersCount;

				cluster.Add(node0); // start with 1st node
				cluster_nodes.Add(node0); // start with 1st node

				nodes.Remove(node0);
				edge_nodes.Remove(node0);

				node_on_edge = null;

				// =========================

				for (var k = 0; k < cluster.Count; ++k)
				{
					var node = cluster[k];

					foreach(var linked in node.Links)
					{
						if (linked.Cluster != -1) continue;
						if (cluster_nodes.Contains(linked)) continue;

						if (!same_as(node, linked, result))
						{
							// In successive mode, a rejected neighbour becomes the preferred seed
							// of the next cluster, so clusters tend to grow next to each other.
							if (successive)
							{
								node_on_edge = linked;
								edge_nodes.Add(linked);
							}

							continue;
						}

						linked.Cluster = clustersCount;
						cluster.Add(linked);
						cluster_nodes.Add(node0);

						nodes.Remove(linked);
						edge_nodes.Remove(linked);
					}
				}

				// If no seed was recorded, or the recorded one was absorbed later, the seed is the
				// edge node with the fewest links, else any remaining node.
				if (node_on_edge == null || node_on_edge.Cluster != -1)
				{
					node_on_edge = StartingNode(edge_nodes); // find first node with min link count
					if (node_on_edge == null)
						node_on_edge = StartingNode(nodes);
				}
			}

			// generate graph of clusters, linked where their nodes are linked

			var new_graph = new SimpleGraph<List<Node>>();
			// Nodes are added in result order, so cluster number c sits at index c-1, which the
			// lookup below relies on.
			for(var i = 0; i < result.Count; ++i)
			{
				new_graph.Add(result[i]);
			}

			for(var i = 0; i < result.Count; ++i)
			{
				var cluster = result[i];
				var new_node = new_graph.nodes[i];

				foreach(var node in cluster)
				{
					foreach(var linked in node.Links)
					{
						var new_linked = new_graph.nodes[linked.Cluster-1];
						// Links inside one cluster map to new_node itself, which AddLink ignores.
						// Only links between different clusters survive, each one made two-way.
						new_node.AddLink(new_linked, true);
					}
				}
			}

			return new_graph;
		}
		//===============================
	}
}
