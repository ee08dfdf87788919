using System.Dynamic;
using System.Linq.Expressions;
using DynamORM.Enumerations;

namespace DynamORM.Builders.Extensions
{
    /// <summary>
    /// Node of the lambda parser: a dynamic lambda is called with a root node, and every member
    /// read, method call and operator on it records a new node, which the query builders render
    /// to SQL.
    /// </summary>
    public class DynamicNode : DynamicObject
    {
        /// <summary>Initializes a new root node.</summary>
        internal DynamicNode()
        {
            NodeType = DynamicNodeType.Root;
            Sets = new List<KeyValuePair<string, object>>();
        }

        private DynamicNode(DynamicNodeType type, DynamicNode parent, string name, ExpressionType operation, object[] arguments)
        {
            NodeType = type;
            Parent = parent;
            Name = name;
            Operation = operation;
            Arguments = arguments;
            Sets = parent.Sets;
        }

        /// <summary>Gets the kind of this node.</summary>
        internal DynamicNodeType NodeType { get; private set; }

        /// <summary>Gets the node this one was made from (the left operand of an operation).</summary>
        internal DynamicNode Parent { get; private set; }

        /// <summary>Gets the member or method name.</summary>
        internal string Name { get; private set; }

        /// <summary>Gets the operation of a binary or unary node.</summary>
        internal ExpressionType Operation { get; private set; }

        /// <summary>Gets the method arguments, or the right operand of a binary node.</summary>
        internal object[] Arguments { get; private set; }

        /// <summary>Gets the member assignments recorded by the lambda, in order.</summary>
        internal List<KeyValuePair<string, object>> Sets { get; private set; }

        /// <inheritdoc />
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = new DynamicNode(DynamicNodeType.Member, this, binder.Name, default, null);
            return true;
        }

        /// <inheritdoc />
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            Sets.Add(new KeyValuePair<string, object>(binder.Name, value));
            return true;
        }

        /// <inheritdoc />
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = new DynamicNode(DynamicNodeType.Method, this, binder.Name, default, args);
            return true;
        }

        /// <inheritdoc />
        public override bool TryBinaryOperation(BinaryOperationBinder binder, object arg, out object result)
        {
            result = Binary(this, binder.Operation, arg);
            return true;
        }

        /// <inheritdoc />
        public override bool TryUnaryOperation(UnaryOperationBinder binder, out object result)
        {
            // && and || first ask whether the left operand alone decides the result. It never
            // does, so both operands reach the And or Or operation.
            if (binder.Operation == ExpressionType.IsFalse || binder.Operation == ExpressionType.IsTrue)
                result = false;
            else
                result = new DynamicNode(DynamicNodeType.Unary, this, null, binder.Operation, null);

            return true;
        }

        /// <summary>Records an equality comparison.</summary>
        public static object operator ==(DynamicNode left, DynamicNode right) => Binary(left, ExpressionType.Equal, right);

        /// <summary>Records an inequality comparison.</summary>
        public static object operator !=(DynamicNode left, DynamicNode right) => Binary(left, ExpressionType.NotEqual, right);

        /// <summary>Records an equality comparison.</summary>
        public static object operator ==(DynamicNode left, object right) => Binary(left, ExpressionType.Equal, right);

        /// <summary>Records an inequality comparison.</summary>
        public static object operator !=(DynamicNode left, object right) => Binary(left, ExpressionType.NotEqual, right);

        /// <summary>Records an equality comparison.</summary>
        public static object operator ==(object left, DynamicNode right) => Binary(right, ExpressionType.Equal, left);

        /// <summary>Records an inequality comparison.</summary>
        public static object operator !=(object left, DynamicNode right) => Binary(right, ExpressionType.NotEqual, left);

        /// <inheritdoc />
        public override bool Equals(object obj) => ReferenceEquals(this, obj);

        /// <inheritdoc />
        public override int GetHashCode() => base.GetHashCode();

        private static DynamicNode Binary(DynamicNode left, ExpressionType operation, object right)
        {
            return new DynamicNode(DynamicNodeType.Binary, left, null, operation, new[] { right });
        }
    }
}
