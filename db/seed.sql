-- The least data to sign in and work: admin's IOA_Company role grants the root and the SysMenu menu.
insert into UsersInfo values ('admin', '管理员', 0), ('zhang', '张三', 0), ('li', '李四', 0);
insert into Department (DeptID, DeptName, DeptParentID, DeptSort, DeptDesc, DeptPrincipal, UpperLeader, SortID, SortLevel) values
	('1', '总公司', '', 1, '', 'admin', '', 1, 1),
	('2', '办公室', '1', 1, '行政事务', 'zhang', 'admin', 2, 2),
	('3', '财务部', '1', 2, '', '', '', 3, 2),
	('4', '技术部', '1', 3, '研发', 'li', 'zhang', 4, 2),
	('5', '开发组', '4', 1, '', '', '', 5, 3);
insert into RelationshipUsers values ('zhang', '2');
insert into Roles values (1, '系统管理员', 'IOA_Company');
insert into RoleUsers values (1, 'admin');
insert into RoleDepts values (1, '1');
insert into RoleMenus values (1, 'SysMenu');
insert into IDCounter values ('Department', 5);
