-- The department module's schema (PostgreSQL). Run on an empty database or to start afresh.
drop schema if exists public cascade;
create schema public;

create table Department (
	DeptID varchar(20) primary key,
	DeptName varchar(100) not null,
	DeptParentID varchar(20) not null default '',
	DeptSort int not null default 9999,
	DeptDesc varchar(500) not null default '',
	DeptPrincipal varchar(20) not null default '',
	UpperLeader varchar(20) not null default '',
	DeptDelFlag int not null default 0,
	SortID int,
	SortLevel int
);
create table UsersInfo (UserID varchar(20) primary key, UserName varchar(50) not null, DeleteFlag int not null default 0);
create table RelationshipUsers (UserID varchar(20) not null, DeptID varchar(20) not null);
create table Roles (RoleID int primary key, RoleName varchar(50) not null, Module varchar(50) not null);
create table RoleUsers (RoleID int not null, UserID varchar(20) not null);
create table RoleDepts (RoleID int not null, DeptID varchar(20) not null);
create table RoleMenus (RoleID int not null, MenuKey varchar(50) not null);
create table RecycleBin (Module varchar(50) not null, ObjID varchar(20) not null, Operator varchar(20) not null, DelTime timestamp not null);
create table IDCounter (TableName varchar(50) primary key, CurrentID int not null);

-- Live departments with their principal's and leader's names.
create view vw_Depts as
	select d.*, p.UserName as DeptPrincipalName, l.UserName as UpperLeaderName
	from Department d left join UsersInfo p on p.UserID = d.DeptPrincipal left join UsersInfo l on l.UserID = d.UpperLeader
	where d.DeptDelFlag = 0;

-- The DeptID of id and of every department under it.
create function fn_SortSub(kind varchar, id varchar) returns table (DeptID varchar) as $$
	with recursive s(DeptID) as (select DeptID from Department where DeptID = id union select d.DeptID from Department d, s where d.DeptParentID = s.DeptID)
	select s.DeptID from s
$$ language sql;
