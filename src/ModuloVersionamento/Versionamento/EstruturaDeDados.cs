/*
 * Creates and seeds the data store for the versioning use case. CriarEstrutura asks every
 * registered initializable repository to create its structure, and PreencherDadosIniciais sends a
 * fixed list of registration commands through the bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Dominio.Aplicacao.Versionamento;
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVersionamento.Versionamento
{
    internal sealed partial class EstruturaDeDados
    {
        private readonly Bus bus;
        private readonly RepositorioInicializavel[] repositorios;

        public EstruturaDeDados(Bus bus, IEnumerable<RepositorioInicializavel> repositorios)
        {
            this.bus = bus;
            // IgnoreErrors skips any element whose production throws, and ToArray fixes the
            // resulting set once so every later call uses the same repositories.
            this.repositorios = repositorios.IgnoreErrors().ToArray();
        }

        public async Task CriarEstrutura(CancellationToken cancellationToken)
        {
            // Repositories run one at a time, each awaited before the next, in enumeration order.
            foreach (var repositorio in repositorios) await repositorio.CriarEstrutura(cancellationToken).NoSync();
        }

        public async Task PreencherDadosIniciais(CancellationToken cancellationToken)
        {
            // Each command is awaited before the next is sent, so the bus receives them strictly
            // in the order listed.
            foreach (var comando in DadosIniciais()) await bus.Send(comando, cancellationToken).NoSync();
        }

        /// <summary>
        /// The three fleets are registered with a name and null, while the remaining four commands
        /// pass -1 in their leading numeric arguments.
        /// </summary>
        private static IEnumerable<Command> DadosIniciais()
        {
            yield return new CadastrarFrota("Posto e Oficina", null);
            yield return new CadastrarFrota("Tratores", null);
            yield return new CadastrarFrota("Colhedoras", null);
            yield return new CadastrarEmpresaComIdentidade(-1, "Solribex");
            yield return new CadastrarFazendaComIdentidade(-1, "Genérico", -1, null, null);
            yield return new CadastrarBlocoComIdentidade(-1, -1, "Genérico", null, null);
            yield return new CadastrarTalhaoComIdentidade(-1, -1, "Genérico", null, null);
        }
    }
}
