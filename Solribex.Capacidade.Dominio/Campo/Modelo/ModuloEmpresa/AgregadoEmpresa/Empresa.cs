/*
 * Declares a named company with only identity and name, and a repository that adds no members to
 * RepositorioNomeado.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa
{
    public sealed class Empresa(IdentidadeEmpresa identidade, NomeEntidade nome) : AgregadoNomeado<IdentidadeEmpresa>(identidade, nome);

    public interface RepositorioEmpresa : RepositorioNomeado<Empresa, IdentidadeEmpresa>;
}
