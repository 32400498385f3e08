/*
 * Registers a driver as a pairing of an existing person and an existing vehicle. The request's raw
 * values become typed identities in Atributos. PreValidacao checks that the person and then the
 * vehicle exist, and the composite identity is checked for an earlier registration. Only after
 * those checks does the private Handle build the Motorista and add it inside a unit of work. Every
 * outcome, failure or success, is returned as events rather than thrown, so callers read the
 * returned messages to learn what happened.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMotorista;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.Motoristas
{
    internal sealed class CasoUsoCadastrarMotorista :
        CommandHandler<CadastrarMotorista>
    {
        /// <summary>
        /// The person and vehicle repositories are only queried for existence here; only the driver
        /// repository is written to.
        /// </summary>
        private readonly RepositorioMotorista repositorioMotorista;
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly RepositorioVeiculo repositorioVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        public CasoUsoCadastrarMotorista(RepositorioMotorista repositorioMotorista, RepositorioPessoa repositorioPessoa, RepositorioVeiculo repositorioVeiculo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioMotorista = repositorioMotorista;
            this.repositorioPessoa = repositorioPessoa;
            this.repositorioVeiculo = repositorioVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }
        /// <summary>
        /// Each guard returns early with a single event, so at most one failure is reported,
        /// checked in this order: a missing person, a missing vehicle, then an existing driver for
        /// the same pair.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarMotorista request, CancellationToken cancellationToken)
        {
            Atributos atributos = new(request.IdentidadePessoa, request.IdentidadeVeiculo, request.DataCriacao);
            // A null result means both lookups succeeded; a non-null one is the failure event,
            // passed back unchanged.
            IEnumerable<EventMessage>? erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros is not null) return erros;
            // The identity is the pair itself, so the same person with another vehicle is a
            // different driver: person 7 with vehicle 3 and person 7 with vehicle 4 can both be
            // registered.
            IdentidadeMotorista identidade = new(atributos.Pessoa, atributos.Veiculo);
            bool identidadeEncontrada = await repositorioMotorista.Existe(identidade, cancellationToken).NoSync();
            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeMotoristaJaExiste(request.IdentidadePessoa, request.IdentidadeVeiculo));
            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }
        /// <summary>
        /// Returns null when nothing is wrong. The person is checked first, so when both are
        /// missing only PessoaNaoEncontrada is reported.
        /// </summary>
        private async Task<IEnumerable<EventMessage>?> PreValidacao(
            Atributos atributos, CancellationToken cancellationToken)
        {
            bool pessoaFoiEncontrada = await repositorioPessoa.Existe(atributos.Pessoa, cancellationToken).NoSync();
            if (!pessoaFoiEncontrada)
                return Resultado.Evento(new PessoaNaoEncontrada(atributos.Pessoa.Valor));
            bool veiculoFoiEncontrada = await repositorioVeiculo.Existe(atributos.Veiculo, cancellationToken).NoSync();
            if (!veiculoFoiEncontrada)
                return Resultado.Evento(new VeiculoNaoEncontrado(atributos.Veiculo.Valor));
            return null;
        }
        /// <summary>
        /// Persists the new driver and builds MotoristaCadastrado from the aggregate's own values,
        /// which here carry the request's creation date.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeMotorista identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            Motorista motorista = new(identidade, atributos.DataCriacao);
            // Begin is awaited before Adicionar uses the unit's Context, and Commit follows the
            // add; the using block disposes the unit whether or not Commit is reached.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioMotorista.Adicionar(motorista, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            return Resultado.Evento(new MotoristaCadastrado(motorista.Identidade.Pessoa.Valor, motorista.Identidade.Veiculo.Valor, motorista.DataCriacao));
        }
        /// <summary>
        /// Converts the request's raw integers into domain identity types once, so PreValidacao,
        /// the duplicate check and the insert all use the same values.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadePessoa Pessoa;
            public readonly IdentidadeVeiculo Veiculo;
            public readonly DateTime DataCriacao;
            public Atributos(int pessoa, int veiculo, DateTime dataCriacao)
            {
                Pessoa = new IdentidadePessoa(pessoa);
                Veiculo = new IdentidadeVeiculo(veiculo);
                DataCriacao = dataCriacao;
            }
        }
    }
}
